// Stand-in for the HTML renderer library (not rebuilt here): the data of an image the page asks
// for. A handler answers through Callback with a path or uri, or with an image object.
using System;
using System.Collections.Generic;

namespace TheArtOfDev.HtmlRenderer.Core.Entities
{
    public sealed class HtmlImageLoadEventArgs : EventArgs
    {
        private readonly Action<object> callback;

        public HtmlImageLoadEventArgs(string src, Dictionary<string, string> attributes, Action<object> callback)
        {
            Src = src;
            Attributes = attributes;
            this.callback = callback;
        }

        public string Src { get; }

        public Dictionary<string, string> Attributes { get; }

        public bool Handled { get; set; }

        public void Callback(string path)
        {
            callback?.Invoke(path);
        }

        public void Callback(object image)
        {
            callback?.Invoke(image);
        }
    }
}
