// MiniJSON stand-in: MiniJSON.Json, parsing with System.Text.Json into the values MiniJSON makes (Dictionary<string, object>, List<object>, string, long for integers, double, bool, null) and writing them back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// Turns JSON text into nested Dictionary&lt;string, object&gt;, List&lt;object&gt;, string,
	/// long, double, bool and null values, and writes such values back. Deserialize strips a
	/// leading byte order mark, parses with System.Text.Json and hands the root to ToObject, which
	/// recurses through objects and arrays. Serialize has Write recurse the same way, with
	/// WriteString quoting keys and text.
	/// </summary>
	public static class Json
	{
		// null when the text is null or not JSON.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var document = JsonDocument.Parse(json.TrimStart('\uFEFF'), new JsonDocumentOptions { AllowTrailingCommas = true }))
					return ToObject(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject()) table[property.Name] = ToObject(property.Value);
					return table;
				case JsonValueKind.Array:
					var array = new List<object>();
					foreach (var item in element.EnumerateArray()) array.Add(ToObject(item));
					return array;
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.Number:
					long integer;
					return element.TryGetInt64(out integer) ? integer : (object)element.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		// Dictionaries, lists, strings, numbers, bools and null; anything else is written as its ToString text.
		public static string Serialize(object obj)
		{
			var builder = new StringBuilder();
			Write(builder, obj);
			return builder.ToString();
		}

		static void Write(StringBuilder builder, object value)
		{
			switch (value)
			{
				case null: builder.Append("null"); break;
				case string text: WriteString(builder, text); break;
				case bool flag: builder.Append(flag ? "true" : "false"); break;
				case IDictionary table:
					builder.Append('{');
					bool first = true;
					foreach (DictionaryEntry entry in table)
					{
						if (!first) builder.Append(',');
						first = false;
						WriteString(builder, entry.Key.ToString());
						builder.Append(':');
						Write(builder, entry.Value);
					}
					builder.Append('}');
					break;
				case IList list:
					builder.Append('[');
					for (int i = 0; i < list.Count; i++)
					{
						if (i > 0) builder.Append(',');
						Write(builder, list[i]);
					}
					builder.Append(']');
					break;
				case char letter: WriteString(builder, letter.ToString()); break;
				case float number: builder.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
				case double number: builder.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
				case decimal number: builder.Append(number.ToString(CultureInfo.InvariantCulture)); break;
				case Enum _: WriteString(builder, value.ToString()); break;
				case IConvertible number when number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.UInt64:
					builder.Append(number.ToString(CultureInfo.InvariantCulture));
					break;
				default: WriteString(builder, value.ToString()); break;
			}
		}

		// As MiniJSON writes strings: printable ASCII as it is, the rest escaped.
		static void WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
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
						if (c >= 32 && c <= 126) builder.Append(c);
						else builder.Append("\\u").Append(((int)c).ToString("x4"));
						break;
				}
			}
			builder.Append('"');
		}
	}
}
