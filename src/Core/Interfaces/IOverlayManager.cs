using Informer.Online.Classes;
using Informer.Online.Core.Classes;

namespace Informer.Online.Core.Interfaces
{
    /// <summary>
    /// The overlay of one game client. The overlay program implements it and hands it in.
    /// </summary>
    public interface IOverlayManager
    {
        RenderQueue RenderQueue { get; }
        int ClientAreaWidth { get; }
        int ClientAreaHeight { get; }
        GameProcessInfo Process { get; }
        void AddWindow(IOverlayWindow window);
        void MoveOnTop(IOverlayWindow window);
    }
}
