using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Informer.Common.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Forms.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    public class ImageCacheTests
    {
        [Fact]
        public void TwentyFourBitImageBecomesArgbBytes()
        {
            // A 24-bit source; the cached copy must come out as 32-bit ARGB with full alpha.
            var image = new Bitmap(3, 2, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(image))
                g.Clear(Color.FromArgb(10, 20, 30));

            var item = new ImageCachedItem(image);

            Assert.Equal(PixelFormat.Format32bppArgb, item.Bitmap.PixelFormat);
            // Bytes are B, G, R, A: colour 10,20,30 becomes 30,20,10,255, repeated for all 3×2 = 6
            // pixels.
            Assert.Equal(Enumerable.Repeat(new byte[] { 30, 20, 10, 255 }, 6).SelectMany(b => b), item.BitmapData);
        }

        [Fact]
        public void SkillsAreCachedOncePerKeyAndOneWithoutImageGetsTheDefault()
        {
            var storage = new ImageStorage(Path.GetTempPath());
            var dictionary = new DictionaryAccess { ImageStorage = storage };
            // A skill with a null image must make Get fall back to the storage's default image.
            dictionary.Skills["skill-without-icon"] = new Skill(storage, null);
            var process = new GameProcessInfo { Dictionary = dictionary };

            var item = ImageCache.Get(process, ImageType.Skill, "skill-without-icon");

            Assert.Same(storage.DefaultImage, item.Bitmap);
            // A second Get with the same process, type and key returns the same cached item.
            Assert.Same(item, ImageCache.Get(process, ImageType.Skill, "skill-without-icon"));
        }
    }
}
