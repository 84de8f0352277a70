using System;
using System.Linq;

namespace Informer.Online.Classes
{
    public static class OverlayTextureExtensions
    {
        public static void CopyFromBitmapSource(this ITextureFragment fragment, System.Windows.Media.Imaging.BitmapSource bitmap)
        {
            var formatConverter = new System.Windows.Media.Imaging.FormatConvertedBitmap();
            formatConverter.BeginInit();
            formatConverter.DestinationFormat = System.Windows.Media.PixelFormats.Bgra32;
            formatConverter.Source = bitmap;
            formatConverter.EndInit();

            // Bgra32 uses 4 bytes per pixel, so one row is width * 4 bytes; e.g. 128 px gives 512.
            int bufferSize = bitmap.PixelWidth * 4;
            byte[] buffer = new byte[bufferSize];
            fragment.UpdateTextureSurface((surface) =>
            {
                var rect = new System.Windows.Int32Rect
                {
                    X = 0, Y = 0, Width = bitmap.PixelWidth, Height = 1
                };
                // Copied one row at a time through a single row buffer, so the whole image is
                // never held twice.
                for (int y = 0; y < bitmap.PixelHeight; ++y)
                {
                    rect.Y = y;
                    formatConverter.CopyPixels(rect, buffer, bufferSize, 0);
                    surface.WritePixels(0, y, buffer, bufferSize);
                }
            });
        }

        public static void CopyFromBitmap(this ITextureFragment fragment, System.Drawing.Bitmap bitmap)
        {
            bool disposeBitmap = false;
            // Other formats are redrawn into a 32bpp ARGB copy so each row is 4 bytes per pixel as
            // the surface expects; only that copy is disposed here.
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                var newBitmap = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // 96 dpi keeps DrawImage from rescaling the source into the rectangle.
                newBitmap.SetResolution(96, 96);
                using (var graph = System.Drawing.Graphics.FromImage(newBitmap))
                {
                    graph.DrawImage(bitmap, new System.Drawing.Rectangle(0,0, bitmap.Width, bitmap.Height));
                    bitmap = newBitmap;
                    disposeBitmap = true;
                }
            }

            var bmpData = bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
            try
            {
                fragment.UpdateTextureSurface((surface) =>
                {
                    // Clipped to the smaller of surface and bitmap, so a larger bitmap is cut off
                    // rather than overrunning the surface.
                    int copyHeight = Math.Min(surface.Height, bmpData.Height);
                    int copyByteWidth = Math.Min(surface.Width, bmpData.Width) * 4;
                    byte[] buffer = new byte[copyByteWidth];
                    IntPtr scanPointer = bmpData.Scan0;
                    for (int i = 0; i < copyHeight; ++i)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(scanPointer, buffer, 0, copyByteWidth);
                        surface.WritePixels(0, i, buffer, copyByteWidth);
                        // Stride can exceed width * 4 because of row padding, so rows advance by
                        // stride rather than by the copied width.
                        scanPointer += bmpData.Stride;
                    }
                });
            }
            finally
            {
                bitmap.UnlockBits(bmpData);
                if (disposeBitmap)
                {
                    bitmap.Dispose();
                }
            }
        }

        public static void Clear(this ITextureFragment fragment)
        {
            fragment.UpdateTextureSurface((surface) =>
            {
                surface.Clear();
            });
        }
    }
}
