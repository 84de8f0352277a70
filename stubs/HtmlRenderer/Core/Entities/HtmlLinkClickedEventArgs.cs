// Stand-in for the HTML renderer library (not rebuilt here): the data of a clicked link.
using System;
using System.Collections.Generic;

namespace TheArtOfDev.HtmlRenderer.Core.Entities
{
    public sealed class HtmlLinkClickedEventArgs : EventArgs
    {
        public HtmlLinkClickedEventArgs(string link, Dictionary<string, string> attributes)
        {
            Link = link;
            Attributes = attributes;
        }

        public string Link { get; }

        public Dictionary<string, string> Attributes { get; }

        /// <summary>
        /// Set by a handler that has dealt with the link itself.
        /// </summary>
        public bool Handled { get; set; }
    }
}
