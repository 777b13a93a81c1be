/*
 * Json.NET converter for string-to-string point maps: writing defers to the serializer's normal
 * output, while reading builds the dictionary token by token.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CommonDtmShared
{
    public class EnergyLogPointConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType,
      object existingValue, JsonSerializer serializer)
        {
            
            Dictionary<string, string> points
               = new Dictionary<string, string>();
            string _key = string.Empty;
            string _value = string.Empty;
            // A JSON null gives a null dictionary rather than an empty one.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Reading starts from the token after the current one and stops at the first EndObject
            // met.
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    _key = reader.Value.ToString();

                    // A new key starts as an empty string, so a key whose value is not a JSON
                    // string keeps "": {"a":"1","b":2} yields a = "1", b = "".
                    if (!points.ContainsKey(_key))
                    {
                    points.Add(_key ,"");

                    }
                }
                else if (reader.TokenType == JsonToken.String)
                {
                    _value = reader.Value.ToString();
                    // A repeated key is overwritten, so the last string value wins.
                    points[_key] = _value;

                }
                else if (reader.TokenType == JsonToken.EndObject)
                {
                      break;
                }

                            }
            

            return points;
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact Dictionary<string, string> type matches; derived or other dictionary
            // types do not.
            return objectType == typeof(Dictionary<string, string>);
        }
    }
}
