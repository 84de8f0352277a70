namespace Informer.Online.Forms.Interfaces
{
    public interface IFocusableControl
    {
        /// <summary>
        /// Focus as the control tracks it for itself, kept apart from WPF keyboard focus.
        /// </summary>
        bool HasFocus { get; }
        void SetFocus(bool focus);
    }



}
