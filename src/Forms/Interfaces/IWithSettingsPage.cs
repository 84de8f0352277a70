using System.Windows.Forms;

namespace Informer.Online.Forms.Interfaces
{
    public interface IWithSettingsPage
    {
        /// <summary>
        /// Builds a settings page inside the given Windows Forms panel with the given dock style.
        /// </summary>
        ISettingsControl CreateSettingsControl(Panel panel, DockStyle dock, bool v);
    }
}
