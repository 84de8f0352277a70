using System.Windows.Controls;

namespace Informer.Online.Forms.Interfaces
{
    public interface IConfigSuffix
    {
        /// <summary>
        /// Text added to config keys so that several instances keep separate settings.
        /// </summary>
        string ConfigSuffix { get; }
    }
}
