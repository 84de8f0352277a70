using System;
using System.Drawing;

namespace Informer.Online.Classes
{
    /// <summary>
    /// A sprite that the renderer moves from Position to TargetPosition and tints from Color to
    /// TargetColor over Duration, beginning at StartTime. Until a target position is set, the
    /// target is the sprite's own position, so it stays in place.
    /// </summary>
    public class DrawDynamicSpriteCommand : DrawSpriteCommand
    {
        private PointF? targetPosition;

        public PointF TargetPosition
        {
            get => targetPosition ?? Position;
            set => targetPosition = value;
        }

        public uint TargetColor { get; set; }
        public InterpolationShaper PositionShaper { get; set; }
        public InterpolationShaper ColorShaper { get; set; }
        public DateTimeOffset StartTime { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
