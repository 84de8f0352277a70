// Stand-in for the HTML renderer library (not rebuilt here): the generic routed event arguments.
using System.Windows;

namespace TheArtOfDev.HtmlRenderer.WPF
{
    /// <summary>
    /// Routed event arguments that carry the renderer's own event data.
    /// </summary>
    public class RoutedEventArgs<T> : RoutedEventArgs where T : class
    {
        public RoutedEventArgs(RoutedEvent routedEvent, T data)
            : base(routedEvent)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
