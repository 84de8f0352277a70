using System.Collections;
using System.Collections.Generic;

namespace Informer.Online.Core.Classes
{
    /// <summary>
    /// The stacking order of one game client's windows, from the bottom one to the top one.
    /// </summary>
    public class ZOrder : IEnumerable<object>
    {
        private readonly List<object> windows = new List<object>();

        /// <summary>
        /// Puts the window on top, adding it when it is not in the order yet.
        /// </summary>
        public void MoveToTop(object window)
        {
            windows.Remove(window);
            windows.Add(window);
        }

        public IEnumerator<object> GetEnumerator() => windows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
