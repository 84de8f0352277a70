// Part of the stand-in for the HTML renderer library (not rebuilt here).
using System.Windows;

namespace TheArtOfDev.HtmlRenderer.WPF
{
    /// <summary>
    /// Delegate to handle routed events with custom arguments.
    /// </summary>
    /// <typeparam name="T">the custom argument type</typeparam>
    /// <param name="sender">the source of the event</param>
    /// <param name="args">the arguments for the event</param>
    public delegate void RoutedEventHandler<T>(object sender, RoutedEventArgs<T> args) where T : class;

}
