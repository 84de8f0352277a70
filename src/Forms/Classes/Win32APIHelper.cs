using System;
using System.Drawing;

namespace Informer.Online.Forms.Classes
{
    public static class Win32APIHelper
    {
        /// <summary>
        /// The size of the text wrapped at maxWidth pixels, rounded up to whole pixels.
        /// </summary>
        public static Size MeasureDisplayStringWidth(this Graphics g, string text, Font font, int maxWidth)
        {
            SizeF size = g.MeasureString(text, font, maxWidth);
            return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        }
    }
}
