/*
 * Minimal reflection-based JSON writer. SerializeSomething picks a writer by runtime type. Objects
 * become a brace block that opens with a getType key holding the type's full name, followed by
 * public instance fields and then readable, non-indexed properties; dictionaries and other
 * sequences are written recursively. Members marked JsonIgnore, matched by the per-type ignore
 * patterns, or tagged with a disabled collection type are left out. Output is compact unless
 * JsonOptions.Indent is given.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.Attributes;

namespace Xamarin.InsightsCore
{
	internal static class TinyJson
	{
		/// <summary>
		/// Written in place of any value reached once the recursion budget runs out.
		/// </summary>
		internal const string MaxRecursionLevelReached = "X-Xamarin-MaxRecursionLevelReached";

		/// <summary>
		/// Maps a pattern on type full names to a pattern on the member names to hide for those
		/// types.
		/// </summary>
		private static readonly IDictionary<Regex, Regex> ignorableClassKeysRegexes = new Dictionary<Regex, Regex>();

		/// <summary>
		/// The JSON of a value: public fields and properties of objects, leaving out JsonIgnore
		/// members and those of a disabled collection type.
		/// </summary>
		internal static string ToJson(object value, JsonOptions options = JsonOptions.None)
		{
			var builder = new StringBuilder();
			// Starts with the full recursion budget, uint.MaxValue.
			SerializeSomething(ref builder, value, options: options);
			return builder.ToString();
		}

		/// <summary>
		/// Writes the separator first, then, when indenting, a newline and one tab per level.
		/// </summary>
		private static void PreStylize(ref StringBuilder builder, int indent, JsonOptions options, string preStyle = "")
		{
			builder.Append(preStyle);
			if ((options & JsonOptions.Indent) != 0)
				builder.Append('\n').Append('\t', indent);
		}

		private static void PostStylize(ref StringBuilder builder, JsonOptions options, string postStyle = "")
		{
			builder.Append(postStyle);
			// Only a key's colon gets a trailing space when indenting.
			if ((options & JsonOptions.Indent) != 0 && postStyle == ":")
				builder.Append(' ');
		}

		private static void SerializeSomething(ref StringBuilder builder, object value, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
			// Order matters: strings, byte arrays and dictionaries are all IEnumerable, so they
			// are tested before the general sequence case, and anything unmatched falls to
			// SerializeObject. Enums are written as their names, decimals go through double,
			// smaller integer types widen to int, byte arrays become Base64, and dates, GUIDs,
			// types, reflection members, assemblies and pointers become invariant-culture strings.
			if (value == null)
				builder.Append("null");
			else if (recursionLevel == 0)
				SerializeString(ref builder, MaxRecursionLevelReached);
			else if (value is string)
				SerializeString(ref builder, (string)value);
			else if (value is char)
				SerializeString(ref builder, (char)value);
			else if (value is bool)
				SerializeBool(ref builder, (bool)value);
			else if (value is Enum)
				SerializeEnum(ref builder, (Enum)value);
			else if (value is float)
				SerializeNumber(ref builder, (float)value);
			else if (value is double || value is decimal)
				SerializeNumber(ref builder, Convert.ToDouble(value));
			else if (value is ulong)
				SerializeNumber(ref builder, (ulong)value);
			else if (value is uint)
				SerializeNumber(ref builder, (uint)value);
			else if (value is int || value is short || value is ushort || value is byte || value is sbyte)
				SerializeNumber(ref builder, Convert.ToInt32(value));
			else if (value is long)
				SerializeNumber(ref builder, (long)value);
			else if (value is byte[])
				SerializeString(ref builder, Convert.ToBase64String((byte[])value));
			else if (value is DateTime || value is DateTimeOffset || value is Guid || value is Type || value is MemberInfo || value is Assembly || value is IntPtr)
				SerializeString(ref builder, Convert.ToString(value, CultureInfo.InvariantCulture));
			else if (value is IDictionary)
				SerializeDictionary(ref builder, (IDictionary)value, recursionLevel, indent, options);
			else if (value is IEnumerable)
				SerializeEnumerable(ref builder, (IEnumerable)value, recursionLevel, indent, options);
			else
				SerializeObject(ref builder, value, recursionLevel, indent, options);
		}

		private static void SerializeObject(ref StringBuilder builder, object obj, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
			var type = obj.GetType();
			var ignoredKeys = new List<Regex>();
			// Collects the member-name patterns of every entry whose type pattern matches this
			// type.
			foreach (var pair in ignorableClassKeysRegexes)
				if (pair.Key.IsMatch(type.FullName))
					ignoredKeys.Add(pair.Value);
			// Without Indent, an object of type N.T with one int field A set to 1 comes out as
			// {"getType":"N.T","A":1}.
			builder.Append('{');
			PreStylize(ref builder, indent + 1, options);
			// getType is always the first key, so every later member can be prefixed with a comma.
			EscapeKey(ref builder, "getType");
			PostStylize(ref builder, options, ":");
			SerializeString(ref builder, type.FullName);
			// Fields come before properties, and only public instance members are seen.
			var members = new List<MemberInfo>(type.GetFields(BindingFlags.Public | BindingFlags.Instance));
			members.AddRange(type.GetProperties(BindingFlags.Public | BindingFlags.Instance));
			foreach (var member in members)
			{
				var property = member as PropertyInfo;
				// Write-only properties and indexers have no single value to write.
				if (property != null && (!property.CanRead || property.GetIndexParameters().Length > 0))
					continue;
				// JsonIgnore is honoured when inherited as well.
				if (member.IsDefined(typeof(JsonIgnore), true) || ignoredKeys.Exists(r => r.IsMatch(member.Name)))
					continue;
				var fieldType = (JsonFieldType)Attribute.GetCustomAttribute(member, typeof(JsonFieldType));
				// With HardwareInfo set in Device.DisabledCollectionTypes, a member tagged
				// HardwareInfo shares that bit and is skipped.
				if (fieldType != null && (Device.DisabledCollectionTypes & fieldType.IgnoredType) != 0)
					continue;
				object value;
				try
				{
					value = property != null ? property.GetValue(obj) : ((FieldInfo)member).GetValue(obj);
				}
				catch (Exception)
				{
					// A getter that throws drops just that member rather than failing the whole
					// document.
					continue;
				}
				PreStylize(ref builder, indent + 1, options, ",");
				EscapeKey(ref builder, member.Name);
				PostStylize(ref builder, options, ":");
				// Each nested level spends one unit of the recursion budget.
				SerializeSomething(ref builder, value, recursionLevel - 1, indent + 1, options);
			}
			PreStylize(ref builder, indent, options);
			builder.Append('}');
		}

		public static void EscapeKey(ref StringBuilder builder, object key)
		{
			// Keys use invariant-culture text, so a dictionary key of 1.5 is written as "1.5" in
			// any locale.
			SerializeString(ref builder, Convert.ToString(key, CultureInfo.InvariantCulture));
		}

		public static void Escape(ref StringBuilder builder, string str)
		{
			foreach (var c in str)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						else
							builder.Append(c);
						break;
				}
			}
		}

		private static void SerializeString(ref StringBuilder builder, char str)
		{
			SerializeString(ref builder, str.ToString());
		}

		private static void SerializeString(ref StringBuilder builder, string str)
		{
			builder.Append('"');
			Escape(ref builder, str);
			builder.Append('"');
		}

		private static void SerializeNumber(ref StringBuilder builder, float number)
		{
			SerializeNumber(ref builder, (double)number);
		}

		private static void SerializeNumber(ref StringBuilder builder, double number)
		{
			// JSON has no NaN or infinity, so those become null. The R format keeps enough digits
			// to read the same double back, and because a float arrives widened it may show more
			// digits than its own text.
			if (double.IsNaN(number) || double.IsInfinity(number))
				builder.Append("null");
			else
				builder.Append(number.ToString("R", CultureInfo.InvariantCulture));
		}

		private static void SerializeNumber(ref StringBuilder builder, int number)
		{
			builder.Append(number.ToString(CultureInfo.InvariantCulture));
		}

		private static void SerializeNumber(ref StringBuilder builder, uint number)
		{
			builder.Append(number.ToString(CultureInfo.InvariantCulture));
		}

		private static void SerializeNumber(ref StringBuilder builder, long number)
		{
			builder.Append(number.ToString(CultureInfo.InvariantCulture));
		}

		private static void SerializeNumber(ref StringBuilder builder, ulong number)
		{
			builder.Append(number.ToString(CultureInfo.InvariantCulture));
		}

		private static void SerializeBool(ref StringBuilder builder, bool value)
		{
			builder.Append(value ? "true" : "false");
		}

		private static void SerializeEnum(ref StringBuilder builder, Enum value)
		{
			SerializeString(ref builder, value.ToString());
		}

		private static void SerializeEnumerable(ref StringBuilder builder, IEnumerable enumerator, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
			builder.Append('[');
			var first = true;
			// Each item after the first is preceded by a comma.
			foreach (var item in enumerator)
			{
				PreStylize(ref builder, indent + 1, options, first ? "" : ",");
				SerializeSomething(ref builder, item, recursionLevel - 1, indent + 1, options);
				first = false;
			}
			// An empty sequence stays [] with no line break, even when indenting.
			if (!first)
				PreStylize(ref builder, indent, options);
			builder.Append(']');
		}

		private static void SerializeDictionary(ref StringBuilder builder, IDictionary dictionary, uint recursionLevel = uint.MaxValue, int indent = 0, JsonOptions options = JsonOptions.None)
		{
			builder.Append('{');
			var first = true;
			foreach (DictionaryEntry entry in dictionary)
			{
				PreStylize(ref builder, indent + 1, options, first ? "" : ",");
				// Keys of any type are written as strings.
				EscapeKey(ref builder, entry.Key);
				PostStylize(ref builder, options, ":");
				SerializeSomething(ref builder, entry.Value, recursionLevel - 1, indent + 1, options);
				first = false;
			}
			// An empty dictionary is written as {} with no getType key, unlike an object.
			if (!first)
				PreStylize(ref builder, indent, options);
			builder.Append('}');
		}

		/// <summary>
		/// A flags enum, so options can be combined; Indent is the only one defined.
		/// </summary>
		[System.Flags]
		internal enum JsonOptions
		{
			None = 0,
			Indent = 0x1
		}
	}
}
