using System;
using System.Drawing;

namespace Informer.Online.Classes
{
    /// <summary>
    /// A piece of texture that the overlay draws; Bounds gives its size in pixels. Its pixels are
    /// changed through UpdateTextureSurface.
    /// </summary>
    public interface ITextureFragment
    {
        Rectangle Bounds { get; }
        void UpdateTextureSurface(Action<TextureSurface> update);
        void Free();
    }
}
