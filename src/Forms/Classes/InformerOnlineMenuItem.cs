using System;
using System.Linq;

namespace Informer.Online.Forms.Classes
{
    public class InformerOnlineMenuItem
    {
        public InformerOnlineMenuItem() { }
        public InformerOnlineMenuItem(string _text) : this() { Text = _text; }
        public InformerOnlineMenuItem(string _text, object _tag): this(_text) { Tag = _tag; }
        public InformerOnlineMenuItem(string _text, Action action): this(_text) { Tag = action; }

        public InformerOnlineMenu Menu { get; set; }
        public int Index { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }

        #region Overrides
        /// <summary>
        /// Two items are equal when they share the same menu and index, which lets overlay zone
        /// tags match real items.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is InformerOnlineMenuItem)
            {
                InformerOnlineMenuItem item = obj as InformerOnlineMenuItem;
                if (Menu == item.Menu && Index == item.Index)
                {
                    return true;
                }
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Equal items, by Menu and Index, hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (Menu?.GetHashCode() ?? 0) ^ Index;
        }
        #endregion
    }
}
