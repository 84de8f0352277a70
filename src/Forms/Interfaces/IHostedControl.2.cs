using Informer.Online.Classes;

namespace Informer.Online.Forms.Interfaces
{
    /// <summary>
    /// Content placed inside an IHostWindow. SetParentForm passes in the host, and the host drives
    /// OnLoading and OnClosing.
    /// </summary>
    public interface IHostedControl
    {
        string Caption { get; }
        bool HideCloseButton { get; }
        bool BottomAligned { get; }

        void UpdateInformation(object obj);
        void OnClosing();
        void OnLoading();
        void SetParentForm(IHostWindow hostWindow);
    }
}
