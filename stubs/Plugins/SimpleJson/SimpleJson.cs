// Stand-in for SimpleJson's static SimpleJson class: JSON text to and from JsonObject/JsonArray, on System.Text.Json.
// Parsed objects become JsonObject, arrays JsonArray, integral numbers long, other numbers double, true/false bool.
// The writer takes JsonObject/JsonArray and any IDictionary/IEnumerable, strings, numbers, enums (as numbers), bools,
// null, and the Anti-Cheat Obscured values (as their plain value).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace SimpleJson
{
    public static class SimpleJson
    {
        private static readonly JsonWriterOptions s_WriterOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static object DeserializeObject(string json)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new SerializationException("Invalid JSON string", e);
            }
        }

        public static string SerializeObject(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, s_WriterOptions))
                {
                    Write(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = ToObject(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonArray array = new JsonArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(ToObject(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integral;
                    if (element.TryGetInt64(out integral))
                    {
                        return integral;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is ObscuredString)
            {
                writer.WriteStringValue(((ObscuredString)value).ToString());
            }
            else if (value is ObscuredBool)
            {
                writer.WriteBooleanValue((bool)(ObscuredBool)value);
            }
            else if (value is ObscuredInt)
            {
                writer.WriteNumberValue((int)(ObscuredInt)value);
            }
            else if (value is ObscuredFloat)
            {
                writer.WriteNumberValue((float)(ObscuredFloat)value);
            }
            else if (value is ObscuredDouble)
            {
                writer.WriteNumberValue((double)(ObscuredDouble)value);
            }
            else if (value is ObscuredByte)
            {
                writer.WriteNumberValue((byte)(ObscuredByte)value);
            }
            else if (value is ObscuredUShort)
            {
                writer.WriteNumberValue((ushort)(ObscuredUShort)value);
            }
            else if (value is ObscuredUInt)
            {
                writer.WriteNumberValue((uint)(ObscuredUInt)value);
            }
            else if (value is ObscuredULong)
            {
                writer.WriteNumberValue((ulong)(ObscuredULong)value);
            }
            else if (value is Enum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is float)
            {
                writer.WriteNumberValue((float)value);
            }
            else if (value is double)
            {
                writer.WriteNumberValue((double)value);
            }
            else if (value is decimal)
            {
                writer.WriteNumberValue((decimal)value);
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is char)
            {
                writer.WriteStringValue(value.ToString());
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                // Any other type throws here, whereas the SimpleJson library's default strategy
                // writes other objects from their public fields and properties, and its
                // SerializeObject returns null instead of throwing when a value cannot be written.
                throw new SerializationException("SimpleJson cannot write a " + value.GetType().FullName);
            }
        }
    }
}
