using System;

namespace Informer.Online.Forms.Interfaces
{
    public interface ISettingsControl
    {
		/// <summary>
		/// The argument is passed to whoever subscribes when the page asks for a restart.
		/// </summary>
		event Action<bool> OnRestartRequered;
		string ShortcutName { get; }
        bool Visible { get; set; }
        void ReleaseResources();
    }
}
