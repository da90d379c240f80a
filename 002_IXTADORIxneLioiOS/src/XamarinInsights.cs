/*
 * Holds the Insights API key constant and a parameterless constructor.
 */
using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
    class XamarinInsights
    {
        public const string ApiKey = "YourInsightsApiKey";

        public XamarinInsights() { }
    }
}
