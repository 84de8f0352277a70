using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Xml.Serialization;

namespace Informer.Online.Classes
{
    /// <summary>
    /// The members have explicit, non-contiguous values, so code that converts by number relies on
    /// these exact values.
    /// </summary>
    public enum FloatingMessageCategory
    {
        Unknown = 0,
        Damage = 1,
        Combat = 2,
        HealRecharge = 3,
        Acquisitions = 10,
        PetSummon = 20
    }
    /// <summary>
    /// Selects how floating messages move. Default is 0, which an unset value also takes.
    /// </summary>
    public enum FloatingMessageDynamics
    {
        Default = 0,
        L2Classic = 1
    }

    /// <summary>
    /// A texture whose pixels live in memory. Setting Width or Height to a new value gives it a
    /// new, cleared pixel store of that size.
    /// </summary>
    public class OverlayTexture : ITextureFragment, IDisposable
    {
        private TextureSurface surface = new TextureSurface(0, 0);

        public int Width
        {
            get => surface.Width;
            set => Resize(value, surface.Height);
        }

        public int Height
        {
            get => surface.Height;
            set => Resize(surface.Width, value);
        }

        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);

        public void UpdateTextureSurface(Action<TextureSurface> update)
        {
            update(surface);
        }

        /// <summary>
        /// Gives the pixels back; the texture is empty afterwards.
        /// </summary>
        public void Free()
        {
            surface = new TextureSurface(0, 0);
        }

        public void Dispose()
        {
            Free();
        }

        private void Resize(int width, int height)
        {
            if (width != surface.Width || height != surface.Height)
                surface = new TextureSurface(width, height);
        }
    }

    [Flags]
    public enum DrawSpriteFlags
    {
        None = 0,
        Centered = 1,
        UseRelativePositioning = 2,
        CacheDrawCallback = 4,
        Interpolation = 8
    }

    public enum RenderCommandLayer
    {
        Normal = 0,
        HUD = 1
    }

    /// <summary>
    /// How a dynamic sprite goes from its start to its target values. The low byte is the shape;
    /// Quadratic, Negate and FloatProperty are bits that may be added to a shape.
    /// </summary>
    public enum InterpolationShaper
    {
        Linear = 0,
        EaseIn = 1,
        CubicS = 2,
        SCurveSmooth = 3,
        Quadratic = 0x100,
        Negate = 0x200,
        FloatProperty = 0x400
    }
}
