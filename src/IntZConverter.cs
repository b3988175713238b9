/*
 * Json.NET converter that writes int_z values as plain integers and reads them back, updating an
 * existing instance in place when the serializer supplies one.
 */
using UnityEngine;

using Newtonsoft.Json;

public class IntZConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue((value as int_z).Get());
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Convert.ToInt32 accepts the reader's boxed number, such as a long.
        int token = System.Convert.ToInt32(reader.Value);
        
        if (existingValue != null)
        {
            (existingValue as int_z).Set(token);
            return existingValue;
        }
        else
            return new int_z(token);
    }

    public override bool CanConvert(System.Type objectType)
    {
        return objectType == typeof(int_z);
    }
}
