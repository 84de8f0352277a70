using Informer.Online.Core.Classes;
using Informer.Online.Forms.Enums;

namespace Informer.Online.Forms.Interfaces {
    public interface IPresetSupportPlugin {
        /// <summary>
        /// Moves and restyles the plugin's windows for the given process to match a preset style.
        /// </summary>
        void ActivatePreset(GameProcessInfo process, VisualPresetStyle style);
    }
}
