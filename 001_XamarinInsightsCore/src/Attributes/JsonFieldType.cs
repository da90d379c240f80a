/*
 * Marks a field or property with a collection type; when Device.DisabledCollectionTypes has that
 * type set, TinyJson leaves the member out.
 */
using System;

namespace Xamarin.InsightsCore.Attributes
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	internal class JsonFieldType : Attribute
	{
		public Insights.CollectionTypes IgnoredType;

		public JsonFieldType(Insights.CollectionTypes collectionType)
		{
			IgnoredType = collectionType;
		}
	}
}
