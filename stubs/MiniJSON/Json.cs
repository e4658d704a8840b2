// Stand-in for the MiniJSON plug-in (MiniJSON.Json and DrameDor.MiniJSON2.Json), handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string,object>, arrays List<object>, integers long, other numbers double; bad JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Read(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						d[p.Name] = Read(p.Value);
					}
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray())
					{
						l.Add(Read(i));
					}
					return l;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
					{
						return n;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream m = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(m, new JsonWriterOptions { SkipValidation = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(w, obj);
				}
				return Encoding.UTF8.GetString(m.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null)
			{
				w.WriteNullValue();
			}
			else if (o is string || o is char)
			{
				w.WriteStringValue(o.ToString());
			}
			else if (o is bool)
			{
				w.WriteBooleanValue((bool)o);
			}
			else if (o is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry p in (IDictionary)o)
				{
					w.WritePropertyName(p.Key.ToString());
					Write(w, p.Value);
				}
				w.WriteEndObject();
			}
			else if (o is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object i in (IEnumerable)o)
				{
					Write(w, i);
				}
				w.WriteEndArray();
			}
			else if (o is float)
			{
				w.WriteNumberValue((float)o);
			}
			else if (o is double || o is decimal)
			{
				w.WriteNumberValue(Convert.ToDouble(o));
			}
			else if (o is Enum || o.GetType().IsPrimitive)
			{
				w.WriteNumberValue(Convert.ToInt64(o));
			}
			else
			{
				w.WriteStringValue(o.ToString());
			}
		}
	}
}

namespace DrameDor.MiniJSON2
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return MiniJSON.Json.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return MiniJSON.Json.Serialize(obj);
		}
	}
}
