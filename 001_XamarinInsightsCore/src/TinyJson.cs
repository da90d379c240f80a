using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Minimal reflection-based JSON writer.
	/// </summary>
	internal static class TinyJson
	{
		/// <summary>
		/// Marker written in place of a value once the recursion limit is reached.
		/// </summary>
		internal const string MaxRecursionLevelReached = "X-Xamarin-MaxRecursionLevelReached";

		/// <summary>
		/// Maps class-name patterns to patterns for keys to leave out of the output.
		/// </summary>
		private static readonly IDictionary<Regex, Regex> ignorableClassKeysRegexes = new Dictionary<Regex, Regex>();

		private static void PreStylize(ref StringBuilder builder, int indent, JsonOptions options, string preStyle = "")
		{
		}

		private static void PostStylize(ref StringBuilder builder, JsonOptions options, string postStyle = "")
		{
		}

		/// <summary>
		/// recursionLevel counts down from uint.MaxValue, so by default there is effectively no
		/// limit. Passing 0 stops at the first nested value.
		/// </summary>
		private static void SerializeSomething(ref StringBuilder builder, object value, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
		}

		private static void SerializeObject(ref StringBuilder builder, object obj, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
		}

		/// <summary>
		/// Dictionary keys are escaped separately, because a key can be any object and JSON keys
		/// must be strings.
		/// </summary>
		public static void EscapeKey(ref StringBuilder builder, object key)
		{
		}

		public static void Escape(ref StringBuilder builder, string str)
		{
		}

		private static void SerializeString(ref StringBuilder builder, char str)
		{
		}

		private static void SerializeString(ref StringBuilder builder, string str)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, float number)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, double number)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, int number)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, uint number)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, long number)
		{
		}

		private static void SerializeNumber(ref StringBuilder builder, ulong number)
		{
		}

		private static void SerializeBool(ref StringBuilder builder, bool value)
		{
		}

		private static void SerializeEnum(ref StringBuilder builder, Enum value)
		{
		}

		private static void SerializeEnumerable(ref StringBuilder builder, IEnumerable enumerator, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
		}

		private static void SerializeDictionary(ref StringBuilder builder, IDictionary dictionary, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
		}

		/// <summary>
		/// Flags enum, so options combine; Indent adds whitespace only.
		/// </summary>
		[System.Flags]
		internal enum JsonOptions
		{
			None = 0,
			Indent = 0x1
		}
	}
}
