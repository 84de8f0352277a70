namespace Informer.Online.Core.Interfaces
{
    public interface IOverlayMouseWheelHandler
    {
        /// <summary>
        /// Receives the overlay, its tag, the pointer position and the wheel delta of one wheel
        /// event.
        /// </summary>
        void OnMouseWheel(IOverlayManager overlay, object tag, int x, int y, int wheelDelta);
    }
}
