using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using Informer.Common.Classes;
using Informer.Online.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    public class OverlayDrawingTests
    {
        [Fact]
        public void ZoneHoldsItsLeftAndTopEdgesButNotItsRightAndBottomOnes()
        {
            // Arguments are x, y, width, height: x from 10 to 14 and y from 20 to 23 are inside.
            var zone = new SimpleRect(10, 20, 5, 4);

            Assert.True(zone.isIn(10, 20));
            Assert.True(zone.isIn(14, 23));
            Assert.False(zone.isIn(15, 23));
            Assert.False(zone.isIn(14, 24));
            Assert.False(zone.isIn(9, 20));
            Assert.False(zone.isIn(10, 19));
        }

        [Fact]
        public void FrameCommandsAreTakenOnceAndPersistentOnesUntilTheirLifetimeEnds()
        {
            // A plain command is returned by one TakeCommands only; a persistent one on every call
            // until its lifetime ends.
            var queue = new RenderQueue();
            var frame = new DrawSpriteCommand();
            var lasting = new DrawSpriteCommand();
            var shortLived = new DrawSpriteCommand();
            queue.AddCommand(frame);
            queue.AddPersistentCommand(lasting, TimeSpan.FromMinutes(1));
            queue.AddPersistentCommand(shortLived, TimeSpan.FromMilliseconds(50));

            Assert.Equal(new[] { frame, lasting, shortLived }, queue.TakeCommands());
            // 100 ms is past shortLived's 50 ms lifetime but well inside lasting's minute.
            Thread.Sleep(100);
            Assert.Equal(new[] { lasting }, queue.TakeCommands());
        }

        private static Bitmap Filled(int width, int height, Color color, PixelFormat format)
        {
            var bitmap = new Bitmap(width, height, format);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, color);
            return bitmap;
        }

        private static byte[] Row(OverlayTexture texture, int y)
        {
            // 4 bytes per pixel, so one row of a 3-wide texture is 12 bytes.
            var row = new byte[texture.Width * 4];
            texture.UpdateTextureSurface(surface => surface.ReadPixels(0, y, row, row.Length));
            return row;
        }

        [Fact]
        public void BitmapRowsLandInTheSurface()
        {
            var texture = OverlayTextureManager.Instance.CreateTexture();
            texture.Width = 3;
            texture.Height = 2;
            // A 2×2 bitmap into a 3×2 texture: the third column is not written and stays all zero.
            var bitmap = Filled(2, 2, Color.FromArgb(255, 10, 20, 30), PixelFormat.Format24bppRgb);
            bitmap.SetPixel(1, 1, Color.FromArgb(255, 40, 50, 60));

            texture.CopyFromBitmap(bitmap);

            // Rows read back as BGRA: 10,20,30 gives 30,20,10,255, and pixel (1,1) gives
            // 60,50,40,255.
            Assert.Equal(new byte[] { 30, 20, 10, 255, 30, 20, 10, 255, 0, 0, 0, 0 }, Row(texture, 0));
            Assert.Equal(new byte[] { 30, 20, 10, 255, 60, 50, 40, 255, 0, 0, 0, 0 }, Row(texture, 1));
        }

        [Fact]
        public void LargerBitmapIsClippedToTheSurface()
        {
            // A 2×1 fragment given a 4×3 bitmap copies only its top-left 2×1 part and keeps its
            // bounds.
            var fragment = (OverlayTexture)OverlayTextureManager.Instance.AllocateFragment(2, 1);

            fragment.CopyFromBitmap(Filled(4, 3, Color.FromArgb(128, 1, 2, 3), PixelFormat.Format32bppArgb));

            Assert.Equal(new Rectangle(0, 0, 2, 1), fragment.Bounds);
            // Alpha 128 is kept and the colour bytes are not multiplied by it.
            Assert.Equal(new byte[] { 3, 2, 1, 128, 3, 2, 1, 128 }, Row(fragment, 0));
        }
    }
}
