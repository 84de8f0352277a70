using System.Drawing;

namespace Informer.Online.Classes
{
    /// <summary>
    /// Draws a texture at Position, tinted by Color (ARGB).
    /// </summary>
    public class DrawSpriteCommand
    {
        public ITextureFragment Texture { get; set; }
        public PointF Position { get; set; }
        public uint Color { get; set; } = 0xFFFFFFFF;
        public DrawSpriteFlags Flags { get; set; }
        public RenderCommandLayer Layer { get; set; }
    }
}
