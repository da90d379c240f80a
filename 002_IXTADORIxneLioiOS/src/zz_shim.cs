namespace Xamarin { public static class Insights { public static void Initialize(string k){} public static void Identify(string uid, string key, string value){} } }
namespace IXTADOR.IxneLio.iOS { public static class InsightsLogHandler { public static void WriteErrorToInsights(string m){} } }
namespace SystemConfiguration { class ShimX {} }
