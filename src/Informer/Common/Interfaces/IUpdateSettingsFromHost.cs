namespace Informer.Common.Interfaces
{
    /// <summary>
    /// A hosted control that rereads its settings when its host window does.
    /// </summary>
    public interface IUpdateSettingsFromHost
    {
        void UpdateSettings();
    }
}
