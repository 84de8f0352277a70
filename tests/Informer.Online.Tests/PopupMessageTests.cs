using System;
using System.Linq;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Forms.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    public class PopupMessageTests
    {
        /// <summary>
        /// A 1000×800 client area; each test gives its own process id.
        /// </summary>
        private static GameProcessInfo Process(uint id) =>
            new GameProcessInfo { ProcessId = id, ClientAreaWidth = 1000, ClientAreaHeight = 800 };

        [Fact]
        public void AlertIsQueuedCentredAtThreeQuartersAcrossAndHalfDown()
        {
            var process = Process(7001);

            new PopupMessage(process).CreateAlert("Alert", "Your pet is hungry.");

            var command = Assert.IsType<DrawDynamicSpriteCommand>(process.RenderQueue.TakeCommands().Single());
            var texture = (OverlayTexture)command.Texture;
            // The texture width is a multiple of 4 and the popup is at least 154×94 but no larger
            // than the client area.
            Assert.Equal(0, texture.Width % 4);
            Assert.InRange(texture.Width, 154, 1000);
            Assert.InRange(texture.Height, 94, 800);
            // Centred at 75% across and half down: a 200-wide texture gives X = 750 - 100 = 650,
            // with integer halving.
            Assert.Equal(1000 * 0.75f - texture.Width / 2, command.Position.X);
            Assert.Equal(800 * 0.5f - texture.Height / 2, command.Position.Y);
            // The colour goes from opaque white to transparent white, and the fade starts about 4
            // to 5 seconds after the alert is made.
            Assert.Equal(0xFFFFFFFFu, command.Color);
            Assert.Equal(0x00FFFFFFu, command.TargetColor);
            Assert.InRange(command.StartTime, DateTimeOffset.Now.AddSeconds(4), DateTimeOffset.Now.AddSeconds(5));
            // The alert's red frame, as BGRA.
            var pixel = new byte[4];
            texture.UpdateTextureSurface(surface => surface.ReadPixels(1, 1, pixel, 4));
            Assert.Equal(new byte[] { 10, 10, 220, 255 }, pixel);
        }

        [Fact]
        public void NewMessagePushesTheEarlierOneUp()
        {
            var process = Process(7002);
            var popups = new PopupMessage(process);

            popups.CreateAlert("Alert", "First");
            var first = process.RenderQueue.TakeCommands().Single();
            popups.CreateWarning("Warning", "Second, a little longer");
            // The first popup is still returned by TakeCommands, so the new one is picked as the
            // command that differs.
            var second = process.RenderQueue.TakeCommands().Single(c => c != first);

            // The earlier popup ends one pixel above the new one: its Y plus height equals the new
            // Y minus 1, while the new one takes the centred place.
            Assert.Equal(second.Position.Y - 1, first.Position.Y + first.Texture.Bounds.Height);
            Assert.Equal(800 * 0.5f - second.Texture.Bounds.Height / 2, second.Position.Y);
        }
    }
}
