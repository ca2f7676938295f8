// Replacement for the JsonFx library (JsonFx.Json): reading and writing handed to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        static Type dictionaryType = typeof(Dictionary<string, object>);
        static Type arrayType = typeof(object[]);

        public static void RegisterDefaultDictionaryType<T>() where T : IDictionary<string, object>, new()
        {
            dictionaryType = typeof(T);
        }

        public static void RegisterDefaultArrayType<T>()
        {
            arrayType = typeof(T);
        }

        /// <summary>Parses JSON text: objects as T at the top and the registered type below, arrays as the registered array type, whole numbers as int, others as double.</summary>
        public static T Deserialize<T>(string text)
        {
            using (var document = JsonDocument.Parse(text))
                return (T)Read(document.RootElement, typeof(T));
        }

        static object Read(JsonElement element, Type type)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = (IDictionary<string, object>)Activator.CreateInstance(type == typeof(object) ? dictionaryType : type);
                    foreach (var property in element.EnumerateObject())
                        dictionary[property.Name] = Read(property.Value, dictionaryType);
                    return dictionary;
                case JsonValueKind.Array:
                    var items = element.EnumerateArray().Select(e => Read(e, dictionaryType)).ToArray();
                    var array = Array.CreateInstance(arrayType.GetElementType(), items.Length);
                    Array.Copy(items, array, items.Length);
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt32(out var whole) ? (object)whole : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    public class JsonWriterSettings { }

    public class JsonWriter : IDisposable
    {
        readonly StringBuilder output;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            this.output = output;
        }

        public void Write(object value)
        {
            output.Append(JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object)));
        }

        public void Dispose() { }
    }
}
