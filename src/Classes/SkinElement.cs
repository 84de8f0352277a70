using Informer.Online.Forms.Enums;

namespace Informer.Online.Classes
{
    public class SkinElement
    {
        /// <summary>
        /// Matched by reference against the paint event's sender.
        /// </summary>
        public object Control { get; set; }
        public System.Drawing.Image Image { get; set; }
        public string Tag { get; set; }
        public SkinElementUsing ElementUsing { get; set; }
    }
}
