using System.Runtime.InteropServices;

namespace Informer.Online.Core.IPC
{
    /// <summary>
    /// Points at one record in the game's shared memory block: its kind, where it starts and how
    /// many bytes it has.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IPC_HeaderLink
    {
        public byte Type;
        public ulong Address;
        public uint size;
    }
}
