using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
    class XamarinInsights
    {
        public const string ApiKey = "YOUR_INSIGHTS_API_KEY";

        public XamarinInsights() { }
    }
}
