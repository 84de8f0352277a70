namespace Informer.Online.Core.Interfaces
{
    public interface IOverlayWindow
    {
        /// <summary>
        /// Asks the window to draw itself again in the next overlay frame.
        /// </summary>
        void InvalidateContents();
    }
}
