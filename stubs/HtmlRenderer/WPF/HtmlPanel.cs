// Stand-in for the HTML renderer library (not rebuilt here): a plain WPF control that keeps the
// page text and offers the members the overlay code calls. It lays out and draws no HTML, so it
// raises no link or image event.
using System;
using System.Windows.Controls;
using TheArtOfDev.HtmlRenderer.Core.Entities;

namespace TheArtOfDev.HtmlRenderer.WPF
{
    public class HtmlPanel : Control
    {
        public string Text { get; set; }

        public bool HideScrollBars { get; set; }

#pragma warning disable CS0067 // no HTML is rendered, so no link or image is ever met
        public event RoutedEventHandler<HtmlLinkClickedEventArgs> LinkClicked;
        public event RoutedEventHandler<HtmlImageLoadEventArgs> ImageLoad;
#pragma warning restore CS0067

        /// <summary>
        /// Mouse input from the overlay, in the panel's own coordinates. The overlay manager and
        /// the button come as object and Enum, as this assembly cannot see the program's types.
        /// </summary>
        public void OnMouseDown(object overlay, object tag, int x, int y, Enum button)
        {
        }

        public void OnMouseUp(object overlay, object tag, int x, int y, Enum button)
        {
        }
    }
}
