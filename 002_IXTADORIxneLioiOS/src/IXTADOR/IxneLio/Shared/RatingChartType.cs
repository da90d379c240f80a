/*
 * Rating chart kinds, each of which can carry display text in a Description attribute.
 * GetDescription reads that text back by reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace IXTADOR.IxneLio.Shared
{
	public enum RatingChartType
	{
		[Description ("Live rating")]
		Live_Rating,
	}

	public static class RatingChartTypeExtensions
	{
		public static string GetDescription (this RatingChartType type)
		{
			// Finds the enum field named by the value and returns its Description. Live_Rating
			// gives "Live rating", and a member without the attribute falls back to its own name.
			return typeof (RatingChartType).GetField (type.ToString ()).GetCustomAttribute<DescriptionAttribute> ()?.Description ?? type.ToString ();
		}
	}
}
