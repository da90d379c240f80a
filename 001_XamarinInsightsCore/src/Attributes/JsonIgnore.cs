/*
 * Marker attribute: TinyJson skips any field or property that carries it, even when the attribute
 * is inherited.
 */
namespace Xamarin.InsightsCore.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
	internal class JsonIgnore : System.Attribute
	{
		public JsonIgnore()
		{
		}
	}
}
