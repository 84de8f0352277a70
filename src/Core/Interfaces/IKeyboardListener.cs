using Informer.Online.Core.IPC;

namespace Informer.Online.Core.Interfaces
{
    public interface IKeyboardListener
    {
        /// <summary>
        /// Called once for each keyboard hook event.
        /// </summary>
        void ProcessKeyboardEvent(IPC_KeyboardHook_Event key);
    }
}
