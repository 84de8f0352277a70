using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;

namespace Informer.Online.Classes
{
    public class FontWeightJsonConverter : JsonConverter<FontWeight>
    {
        /// <summary>
        /// Expects a numeric OpenType weight, such as 400 for normal or 700 for bold.
        /// </summary>
        public override FontWeight Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return FontWeight.FromOpenTypeWeight(reader.GetInt32());
        }

        public override void Write(Utf8JsonWriter writer, FontWeight value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.ToOpenTypeWeight());
        }
    }

    public class FontStyleJsonConverter : JsonConverter<FontStyle>
    {
        public override FontStyle Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Case-insensitive; any unknown name reads as Normal. A JSON null would throw here.
            var strValue = reader.GetString().ToLower();
            switch (strValue)
            {
                case "italic": return FontStyles.Italic;
                case "oblique": return FontStyles.Oblique;
                default: return FontStyles.Normal;
            }
        }
        public override void Write(Utf8JsonWriter writer, FontStyle value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }

    public class TimeSpanJsonConverter : JsonConverter<TimeSpan>
    {
        /// <summary>
        /// A number is taken as milliseconds (1500 is 1.5 s); a string goes to TimeSpan.Parse, such
        /// as "00:02:00".
        /// </summary>
        public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                return TimeSpan.FromMilliseconds(reader.GetDouble());
            }
            else
            {
                return TimeSpan.Parse(reader.GetString());
            }
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        {
            // Durations under one minute are written as milliseconds and longer ones as "hh:mm:ss"
            // text, so 90 s is written as "00:01:30". Read accepts both forms.
            var asMilliSec = value.TotalMilliseconds;
            if (asMilliSec < 60000)
            {
                writer.WriteNumberValue(asMilliSec);
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }


}
