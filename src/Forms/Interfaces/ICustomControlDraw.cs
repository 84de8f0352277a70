using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Classes;

namespace Informer.Online.Forms.Interfaces
{
    public interface ICustomControlDraw
    {
        /// <summary>
        /// Handles a click on a combo box drawn into the overlay, where the overlay manager has no
        /// native drop-down.
        /// </summary>
        void Combobox_Click(IOverlayManager overlay, ComboBox cmb, MouseButton button);
    }

 



}
