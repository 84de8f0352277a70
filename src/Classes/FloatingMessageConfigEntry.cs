using Informer.Online.Forms.Objects;
using Informer.Online.Objects;
using System.Text.Json.Serialization;
using System.Windows;

namespace Informer.Online.Classes
{
    /// <summary>
    /// One floating message setting. Style and Motion start as new objects, so they are not null
    /// unless the JSON sets them to null.
    /// </summary>
    public class FloatingMessageConfigEntry
    {
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Category is left out when writing if it has its default value.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public FloatingMessageCategory Category { get; set; }
        public string Description { get; set; }
        public string TextTemplate { get; set; }
        public string StyleTemplate { get; set; }
        public string MotionTemplate { get; set; }
        public TextRenderingProps Style { get; set; } = new TextRenderingProps();
        public FloatingMessageMotionProps Motion { get; set; } = new FloatingMessageMotionProps();
        public double? Opacity { get; set; }
    }
}
