// Stand-in for MiniJSON's Json (public-domain JSON helper): parsing and writing are handed on to
// System.Text.Json; results come in MiniJSON's shapes (Dictionary<string, object>, List<object>,
// long for integers, double for other numbers, bool, string, null).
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
        // null when the text is null or not JSON
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return read(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dic = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dic[p.Name] = read(p.Value);
                    return dic;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var x in e.EnumerateArray()) list.Add(read(x));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // Dictionaries, lists, strings, bools and numbers as JSON; enums and any other object as its ToString().
        public static string Serialize(object obj)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in d)
                    {
                        w.WritePropertyName(e.Key.ToString());
                        write(w, e.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IList l:
                    w.WriteStartArray();
                    foreach (var x in l) write(w, x);
                    w.WriteEndArray();
                    break;
                // NaN and infinite values make Utf8JsonWriter throw here, whereas MiniJSON writes
                // them through ToString as bare text.
                case float f: w.WriteNumberValue(f); break;
                case double v: w.WriteNumberValue(v); break;
                case decimal m: w.WriteNumberValue(m); break;
                case ulong u: w.WriteNumberValue(u); break;
                case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(o)); break;
                default: w.WriteStringValue(o.ToString()); break;
            }
        }
    }
}
