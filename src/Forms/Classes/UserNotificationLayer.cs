using System;
using System.Drawing;
using System.Drawing.Imaging;
using Informer.Online.Classes;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Controls;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Shows one short centred notice at a time. A new notice pushes the previous one out.
    /// </summary>
    public class UserNotificationLayer : IUserNotificationLayer
    {
        private readonly OverlayTextRenderer textRenderer;
        private DrawDynamicSpriteCommand messageDrawCommand;

        public IOverlayManager Overlay { get; }

        public UserNotificationLayer(IOverlayManager overlay)
        {
            Overlay = overlay ?? throw new ArgumentNullException(nameof(overlay));

            textRenderer = new OverlayTextRenderer(Overlay.RenderQueue.TextureManager)
            {
                FontFamily = "Cambria",
                FontSize = 26,
                Color = System.Windows.Media.Colors.WhiteSmoke,
                OutlineThickness = 0,
                DropShadow = true,
                ShadowColor = System.Windows.Media.Colors.Black,
                ShadowDirection = 315,
                ShadowDepth = 2,
                ShadowBlurRadius = 4
            };
        }

        public void DrawToOverlay()
        {
        }

        /// <summary>
        /// Empty or whitespace-only text is ignored.
        /// </summary>
        public void DisplayShortMessage(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            var texture = textRenderer.RenderText(text);

            var pos = new PointF
            {
                X = Overlay.ClientAreaWidth * 0.5f - texture.Bounds.Width / 2,
                Y = Overlay.ClientAreaHeight * 0.75f - texture.Bounds.Height / 2
            };

            if (messageDrawCommand != null)
            {
                // If the old notice has not started fading, it is slid 30 px down over 0.25 s
                // instead.
                if (messageDrawCommand.StartTime > DateTimeOffset.Now) // there is not removed message now
                {
                    // start new just remove previous first

                    messageDrawCommand.TargetPosition = messageDrawCommand.Position + new System.Drawing.Size(0, 30);
                    messageDrawCommand.PositionShaper = InterpolationShaper.EaseIn;
                    messageDrawCommand.StartTime = DateTimeOffset.Now;
                    messageDrawCommand.Duration = TimeSpan.FromSeconds(0.25);
                }
            }

            messageDrawCommand = new DrawDynamicSpriteCommand
            {
                Texture = texture,
                Position = pos,
                TargetColor = 0xF0F0F0,
                ColorShaper = InterpolationShaper.CubicS,
                Duration = TimeSpan.FromSeconds(1),
                StartTime = DateTimeOffset.Now.AddSeconds(2),
            };

            Overlay.RenderQueue.AddPersistentCommand(messageDrawCommand, TimeSpan.FromSeconds(3));
        }

        public void DisplayShortMessage(string text, uint color, TimeSpan duration)
        {
            throw new NotSupportedException();
        }
    }
}
