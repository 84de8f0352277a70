using System.IO;
using System.Windows;
using Informer.Online.Classes;
using Informer.Online.Core;

namespace Informer.Online.Forms.Interfaces
{
    public interface IDrawToOverlay
    {
        /// <summary>
        /// Writes the control's image into the given stream at the given overlay size. The result
        /// tells whether anything was drawn.
        /// </summary>
        bool DrawToOverlay(Stream overlayData, int overlayWidth, int overlayHeight);
        bool IsDrawInParentControl { get; }
        bool IsDrawParentWindowSkin { get; }
        bool DrawToTexture(OverlayTexture texture);
    }
}
