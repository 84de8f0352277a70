namespace Informer.Online.Core.Interfaces
{
    public interface IOverlayElement
    {
        /// <summary>
        /// Queues the element's drawing at (x, y) of the game client area.
        /// </summary>
        void DrawToOverlay(IOverlayManager overlay, int x, int y);
    }
}
