using System.Runtime.InteropServices;

namespace Informer.Online.Classes.WinApi
{
    /// <summary>
    /// Field order left, top, right, bottom must stay as is to match the Win32 RECT that
    /// GetClientRect fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
