using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Informer.Online.Classes.WinApi;

namespace Informer.Common.Classes
{
    /// <summary>
    /// Finds the process of a window from a snapshot of the running processes, so that frequent
    /// look-ups do not list every process again. The snapshot is renewed after a few seconds.
    /// </summary>
    public static class ProcessCache
    {
        private static readonly TimeSpan SnapshotAge = TimeSpan.FromSeconds(5);
        private static Dictionary<int, Process> snapshot;
        private static DateTime snapshotTime;

        /// <summary>
        /// The process that owns the window, or null when its id is not in the snapshot.
        /// </summary>
        public static Process GetWindowThreadProcess(IntPtr hWnd)
        {
            Windows.GetWindowThreadProcessId(hWnd, out uint processId);
            if (snapshot == null || DateTime.Now - snapshotTime > SnapshotAge)
            {
                snapshot = Process.GetProcesses().ToDictionary(p => p.Id);
                snapshotTime = DateTime.Now;
            }
            return snapshot.TryGetValue((int)processId, out var process) ? process : null;
        }
    }
}
