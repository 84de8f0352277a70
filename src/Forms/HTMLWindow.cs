using System;
using System.Collections.Generic;
using System.ComponentModel;
using Informer.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Classes;
using Informer.Online.Forms.Controls;
using Informer.Online.Forms.Interfaces;
using System.Drawing;
using TheArtOfDev.HtmlRenderer.WPF;
using TheArtOfDev.HtmlRenderer.Core.Entities;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Informer.Common.Tables;

namespace Informer.Online.Forms
{
    public class HTMLWindow
    {
        #region Configuration

        string configSection;

        public event Func<object, string, Dictionary<string, string>, bool> LinkClicked;
        public event Func<object, string, Dictionary<string, string>, Action<string, object>, bool> ImageLoading;
        public event Func<bool> CloseAccept;

        IHostWindow win;

        string winName;
        HostShowParameters parameters;

        public object Tag { get; set; }

        string html;
        GameProcessInfo process;
        string caption;

        HTMLViewer viewer;
        HtmlPanel ctl;

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
                // Before Show the caption is only stored, and Show applies it to the new window.
                if (win != null)
                {
                    win.Text = value;
                    win.RequereRefreshDrawOverlay = true;
                    (win as IOverlayWindow)?.InvalidateContents();
                }
            }
        }
        public string Html
        {
            get
            {
                return html;
            }
            set
            {
                html = value;
                // Before Show the html is only stored, and Show loads it into the new panel.
                if (ctl != null)
                {
                    ctl.Text = value;
                    win.RequereRefreshDrawOverlay = true;
                    (win as IOverlayWindow)?.InvalidateContents();
                }
            }
        }
        public GameProcessInfo Process
        {
            get
            {
                return process;
            }
            set
            {
                process = value;
            }
        }

        public HTMLViewer Viewer
        {
            get
            {
                return viewer;
            }

            set
            {
                viewer = value;
            }
        }

        #endregion

        #region Constructor/destructor

        public HTMLWindow(GameProcessInfo process, string html, bool showImmediately = false, string caption = "", string winName = null, HostShowParameters hostParameters = null)
        {
            // Without a name each window gets a fresh GUID, so SearchWindow in Show never finds an
            // earlier window and a new one is always created.
            this.winName = winName ?? Guid.NewGuid().ToString();
            var names = this.winName.Split('/');
            parameters = hostParameters ?? new HostShowParameters()
            {
                AllowHResize = true,
                AllowVResize = true,
                ClosePrev = true,
                HideOnDirect3D = false,
                BindPositionToParent = true,
                MinimumHeight = 540,
                MinimumWidth = 640,
                IndependentWindow = HostWindowsController.IsLinkedToProcessWindowName(this.winName, process)
            };
            this.html = html;
            this.process = process;
            this.caption = caption ?? "";
            // Split always returns at least one element, so this branch always runs and
            // configSection is the text before the first '/' (the whole name if there is none).
            if (names.Count() > 0)
            {
                configSection = names[0];
            }
            else
            {
                configSection = winName;
            }
            // Settings are read from a section named "Online." plus that first name part, so
            // windows sharing a prefix share FixSize, FixPosition and HideCaption. For example
            // "Map/Details" reads from "Online.Map".
            configSection = "Online." + configSection;
            if (showImmediately) Show();
        }

        #endregion

        public void Show()
        {
            win = HostWindowsController.SearchWindow(winName);
            // An existing window is reused only when ClosePrev is false; otherwise it is closed
            // and rebuilt with the current html.
            if (parameters.ClosePrev || win == null)
            {
                // Delete previous window
                if (win != null)
                {
                    HostWindowsController.RemoveAndCloseWindow(winName);
                }

                // Create html panel
                viewer = new HTMLViewer
                {
                    // Set window background
                    Background = new SolidColorBrush(
                            System.Windows.Media.Color.FromArgb(
                                136, 8, 8, 8
                                )
                        )
                };
                ctl = viewer.htmlPanel;
                ctl.Text = html;
                // Scroll bars are hidden unless HideOnDirect3D was set in the parameters passed to
                // Show.
                ctl.HideScrollBars = !parameters.HideOnDirect3D;
                ctl.Background = System.Windows.Media.Brushes.Transparent;

                // Handling events
                ctl.LinkClicked += Ctl_LinkClicked;
                ctl.Loaded += Ctl_Loaded;
                ctl.ImageLoad += Ctl_ImageLoad;

                // The control must have its text and event handlers before it is handed to the
                // host window.
                win = WPFHostWindow.Show(winName, viewer, parameters, process);
                (win as WPFHostWindow).DrawControlToOverlay = true;
                (win as WPFHostWindow).Text = caption;
                (win as WPFHostWindow).Background = new SolidColorBrush(System.Windows.Media.Colors.Black);

                win.SendToHostedControl(process);
                win.SendToHostedControl(process.ProcessId);

                (win as WPFHostWindow).Closing += HTMLWindow_Closing;

                win.Sizeble = !Helper.GetConfigBool(process.ClientConfig, "FixSize", configSection, Informer.Classes.Globals.Config);
                win.Movable = !Helper.GetConfigBool(process.ClientConfig, "FixPosition", configSection, Informer.Classes.Globals.Config);
                win.ShowCaption = !Helper.GetConfigBool(process.ClientConfig, "HideCaption", configSection, Informer.Classes.Globals.Config);
                win.TopMost = true;
                win.SetRelativePositionWindow(process, false);

                // Parameters to the defaults
                win.Parameters.HideOnDirect3D = false;
                // After Show, parameters refers to the host window's own Parameters object, so a
                // later Show uses what the window holds rather than the constructor values.
                parameters = win.Parameters;

                if (win is IOverlayWindow)
                {
                    process.Overlay?.AddWindow(win as IOverlayWindow);
                }
            }
            else
            {
                win.SendToHostedControl(process.ProcessId);
                win.SendToHostedControl(process);

                InvalidateContents();
            }

            if (win != null)
            {
                win.GetRect();
                WPFHelper.GetMovableArea(process, win);

                win.UpdateSettings();
                win.RequereRefreshDrawOverlay = true;
            }
        }

        public void InvalidateContents()
        {
            (win as IOverlayWindow)?.InvalidateContents();
        }

        private void HTMLWindow_Closing(CancelEventArgs obj)
        {
            if (CloseAccept != null)
            {
                // With no CloseAccept subscriber the window always closes; otherwise closing is
                // cancelled when the handler returns false.
                obj.Cancel = !CloseAccept();
            }
        }

        public string WindowName
        {
            get
            {
                // This throws until Show has created a window.
                return (win as WPFHostWindow).WindowName;
            }
        }

        public void Close()
        {
            (win as WPFHostWindow).Close();
        }

        private void Ctl_ImageLoad(object sender, RoutedEventArgs<HtmlImageLoadEventArgs> args)
        {
            // External images
            if (ImageLoading != null)
            {
                // Handled takes the caller's return value. The callback passes a non-blank uri
                // first and falls back to the image object; if both are empty the renderer gets
                // nothing.
                args.Data.Handled = args.Handled = ImageLoading(this, args.Data.Src, args.Data.Attributes, (uri, img) =>
                {
                    if (!string.IsNullOrWhiteSpace(uri))
                    {
                        args.Data.Callback(uri);
                    }
                    else if (img != null)
                    {
                        args.Data.Callback(img);
                    }
                });
            }
            // Lineage images
            if (!args.Handled && !string.IsNullOrWhiteSpace(args.Data.Src))
            {
                var src = args.Data.Src.ToLower().Trim();
                if (src.IndexOf("informer://") == 0)
                {
                    var img = process.Dictionary.ImageStorage.GetImage(src.Substring(11));
                    if (img != null)
                    {
                        args.Data.Callback(img);
                        args.Data.Handled = args.Handled = true;
                    }
                    return;
                }

                // Only plain relative paths reach the file lookups; any source containing "://" is
                // left to the renderer.
                if (src.IndexOf("http://") < 0 && src.IndexOf("https://") < 0 && src.IndexOf("://") < 0)
                {
                    string fn = System.IO.Path.Combine(Informer.Classes.Globals.DatabaseDir(process.Version.Code), "Images");
                    fn = System.IO.Path.Combine(fn, src);
                    if (System.IO.File.Exists(fn))
                    {
                        args.Data.Callback("file://" + fn);
                        args.Data.Handled = args.Handled = true;
                        return;
                    }

                    fn = System.IO.Path.Combine(Informer.Classes.Globals.ProgramDir, "Images");
                    fn = System.IO.Path.Combine(fn, src);
                    if (System.IO.File.Exists(fn))
                    {
                        args.Data.Callback("file://" + fn);
                        args.Data.Handled = args.Handled = true;
                        return;
                    }
                }
            }
        }

        private void Ctl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Ctl_LinkClicked(object sender, RoutedEventArgs<HtmlLinkClickedEventArgs> args)
        {
            if (LinkClicked != null)
            {
                // The renderer treats the link as handled only when the caller returns true; with
                // no subscriber Handled is left unchanged.
                args.Data.Handled = args.Handled = LinkClicked(this, args.Data.Link, args.Data.Attributes);
            }
        }

        public void MoveToTop()
        {
            // This needs Show to have run and the process to have an overlay; the cast fails if
            // win is not a WPFHostWindow.
            process.Overlay.MoveOnTop((WPFHostWindow)win);
        }

    }
}
