using System.Runtime.InteropServices;

namespace Informer.Online.Core.IPC
{
    /// <summary>
    /// One event of the game's keyboard hook, handed on to the window that listens for keys.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IPC_KeyboardHook_Event
    {
    }
}
