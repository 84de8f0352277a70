using System;
using System.Globalization;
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
            var strValue = reader.GetString().ToLowerInvariant();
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

    /// <summary>
    /// Writes a colour as "#AARRGGBB"; reads it back through ColorConverter, so colour names
    /// are read too.
    /// </summary>
    public class WPFColorJsonConverter : JsonConverter<System.Windows.Media.Color>
    {
        public override System.Windows.Media.Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, System.Windows.Media.Color value, JsonSerializerOptions options)
        {
            writer.WriteStringValue($"#{value.A:X2}{value.R:X2}{value.G:X2}{value.B:X2}");
        }
    }

    /// <summary>
    /// Writes a rectangle as its invariant "x,y,width,height" text and reads that text back.
    /// </summary>
    public class WPFRectJsonConverter : JsonConverter<Rect>
    {
        public override Rect Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return Rect.Parse(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, Rect value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
