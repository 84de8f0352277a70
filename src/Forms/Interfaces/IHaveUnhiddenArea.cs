using Informer.Online.Classes.WinApi;

namespace Informer.Online.Forms.Interfaces
{
    public interface IHaveUnhiddenArea
    {
        /// <summary>
        /// Returns the part of the window that must stay visible.
        /// </summary>
        RECT GetUnhiddenArea();
    }

   
}
