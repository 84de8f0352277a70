using Informer.Online.Core.Classes;
using Informer.Online.Core.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Informer.Online.Forms.Interfaces
{
    public interface IWithSettingsPageWPF
    {
        /// <summary>
        /// Returns a WPF settings page tied to one game process.
        /// </summary>
        UserControl GetSettingsControlWPF(GameProcessInfo process);
    }
}
