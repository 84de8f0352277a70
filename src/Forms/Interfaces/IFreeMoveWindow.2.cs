namespace Informer.Online.Forms.Interfaces
{
    public interface IFreeMoveWindow
    {
        /// <summary>
        /// Called by the movable area to let the window drag itself.
        /// </summary>
        void MovableArea_MouseDown();
        void MovableArea_MouseUp();
        void MovableArea_MouseMove();
    }
}
