using System;

namespace Informer.Online.Classes
{
    /// <summary>
    /// The pixels of a texture in memory: BGRA, four bytes a pixel, row after row. The program
    /// writes them and the overlay's renderer reads them.
    /// </summary>
    public class TextureSurface
    {
        private readonly byte[] pixels;

        public TextureSurface(int width, int height)
        {
            Width = width;
            Height = height;
            pixels = new byte[width * height * 4];
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Writes byteCount bytes of data as one row piece starting at pixel (x, y). What lies
        /// past the surface's right or bottom edge is left out.
        /// </summary>
        public void WritePixels(int x, int y, byte[] data, int byteCount)
        {
            if (y < Height && x < Width)
                Buffer.BlockCopy(data, 0, pixels, (y * Width + x) * 4, Math.Min(byteCount, (Width - x) * 4));
        }

        /// <summary>
        /// The renderer's counterpart of WritePixels: reads one row piece starting at (x, y).
        /// </summary>
        public void ReadPixels(int x, int y, byte[] data, int byteCount)
        {
            if (y < Height && x < Width)
                Buffer.BlockCopy(pixels, (y * Width + x) * 4, data, 0, Math.Min(byteCount, (Width - x) * 4));
        }

        public void Clear()
        {
            Array.Clear(pixels, 0, pixels.Length);
        }
    }
}
