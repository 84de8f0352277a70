using Informer.Online.Classes;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Holds an image as a 32-bit ARGB bitmap together with its raw pixel bytes, so it can be
    /// copied into a texture without converting it again.
    /// </summary>
    public class ImageCachedItem
    {
        private Image image;
        private Bitmap bitmap;
        private byte[] bitmapData;

        public ImageCachedItem(Image image)
        {
            this.image = image;
            // Anything that is not already a 32bppArgb Bitmap is redrawn onto a new ARGB bitmap,
            // so BitmapData always has 4 bytes per pixel.
            if (image.PixelFormat != PixelFormat.Format32bppArgb || !(image is Bitmap))
            {
                bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
            }
            else
            {
                bitmap = (Bitmap)image;
            }

            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Bmp);
                var bmp = ms.ToArray();
                // Skips the 54-byte BMP file and info headers, leaving only the pixel rows as they
                // are saved to BMP.
                this.bitmapData = bmp.Skip(54).ToArray();
            }

        }

        public int Width { get { return bitmap.Width; } }

        public int Height { get { return bitmap.Height; } }

        public byte[] BitmapData { get { return bitmapData; } private set { bitmapData = value; } }

        public Bitmap Bitmap { get { return bitmap; } }

        public ITextureFragment Texture { get; set; }
    }
}
