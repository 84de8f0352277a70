using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Informer.Classes;
using Informer.Common.Classes;
using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Core;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Enums;
using Informer.Online.Forms.Interfaces;
using Informer.Online.Objects;

namespace Informer.Online.Forms.Classes {
    public static class WPFHelper {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);
        public static BitmapImage Bitmap2BitmapImage(Bitmap bitmap) {
            // GetHbitmap creates a GDI handle that the GC does not track. The finally block must
            // delete it on every path.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try {
                BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // JPEG encoding drops any alpha channel, so transparent areas come out opaque.
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                MemoryStream memoryStream = new MemoryStream();
                BitmapImage bImg = new BitmapImage();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(memoryStream);
                memoryStream.Position = 0L;
                bImg.BeginInit();
                bImg.StreamSource = memoryStream;
                bImg.CacheOption = BitmapCacheOption.OnLoad;
                bImg.EndInit();
                memoryStream.Close();
                return bImg;
            } finally {
                DeleteObject(hBitmap);
            }
        }
        public static void InitControlState(IniFile config, CheckBox chkBox) {
            chkBox.IsChecked = Helper.asBool(Helper.GetConfigEx(config, (string)chkBox.Tag));
        }
        /// <summary>
        /// The default is used only when the stored value is blank and a default was passed. The
        /// CheckBox Tag holds the config key.
        /// </summary>
        public static void InitControlState(IniFile config, CheckBox chkBox, bool? isDefault = null) {
            string stateStr = Helper.GetConfigEx(config, (string)chkBox.Tag);
            if (string.IsNullOrWhiteSpace(stateStr) && isDefault != null)
            {
                stateStr = isDefault.Value.ToString();
            }
            chkBox.IsChecked = Helper.asBool(stateStr);
        }
        public static void InitControlState(IniFile config, RadioButton radioButton, string configValue, bool isDefault = false) {
            string state = Helper.GetConfigEx(config, (string)radioButton.Tag, configValue);
            // A missing value falls back to isDefault rather than to asBool's handling of an empty
            // string.
            if (string.IsNullOrEmpty(state)) {
                radioButton.IsChecked = isDefault;
                return;
            }
            radioButton.IsChecked = Helper.asBool(state);
        }
        public static BitmapSource Bitmap2ImageSource(System.Drawing.Image image) {
            using (Stream stream = new MemoryStream()) {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Seek(0L, SeekOrigin.Begin);
                // OnLoad decodes the pixels right away, so the frame stays usable after the using
                // block disposes the stream.
                var decoder = new BmpBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                return decoder.Frames[0];
            }
        }
        public static BitmapImage Bitmap2BitmapImage(System.Drawing.Image image) {
            using (Stream memoryStream = new MemoryStream()) {
                // PNG keeps alpha. The OnLoad cache option below lets the stream close once
                // EndInit has returned.
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                memoryStream.Position = 0L;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                memoryStream.Close();
                return bitmapImage;
            }
        }
        [Obsolete]
        public static RECT GetMovableArea(IHostWindow wnd) {
            RECT rect = new RECT {
                left = 0,
                right = 0
            };
            // A window shown as a normal window, or one not bound to its parent, may move over the
            // whole desktop work area.
            if (wnd!=null && (wnd.Parameters.VisibleAsNormal || !wnd.Parameters.BindPositionToParent)) {
                System.Windows.Rect r = SystemParameters.WorkArea;
                rect.left = (int)r.Left;
                rect.right = (int)r.Right;
                rect.top = (int)r.Top;
                rect.bottom = (int)r.Bottom;
                return rect;
            }
            IntPtr foregroundWindow = Windows.GetForegroundWindow();
            System.Diagnostics.Process foregroundProcess = ProcessCache.GetWindowThreadProcess(foregroundWindow);
            // The foreground window is used when it belongs to a process named "l2". The client
            // rectangle is converted to screen coordinates corner by corner.
            if (foregroundProcess!=null && foregroundProcess.ProcessName.ToLower().Trim() == "l2") {
                Windows.GetClientRect(foregroundWindow, ref rect);
                POINT topLeft = new POINT(rect.left, rect.top);
                POINT bottomRight = new POINT(rect.right, rect.bottom);
                Windows.ClientToScreen(foregroundWindow, ref topLeft);
                Windows.ClientToScreen(foregroundWindow, ref bottomRight);
                rect = new RECT {
                    left = topLeft.X,
                    right = bottomRight.X,
                    top = topLeft.Y,
                    bottom = bottomRight.Y
                };
            } else {
                List<System.Diagnostics.Process> processes = new List<System.Diagnostics.Process>(from process in System.Diagnostics.Process.GetProcesses()
                                                                                                   where process.ProcessName.ToLower().Trim() == "l2"
                                                                                                   select process);
                // Otherwise the first "l2" process's main window is used. With no such process the
                // rect stays all zero.
                if (processes.Count > 0) {
                    foregroundWindow = processes[0].MainWindowHandle;
                    Windows.GetClientRect(foregroundWindow, ref rect);
                    POINT topLeft = new POINT(rect.left, rect.top);
                    POINT bottomRight = new POINT(rect.right, rect.bottom);
                    Windows.ClientToScreen(foregroundWindow, ref topLeft);
                    Windows.ClientToScreen(foregroundWindow, ref bottomRight);
                    rect = new RECT {
                        left = topLeft.X,
                        right = bottomRight.X,
                        top = topLeft.Y,
                        bottom = bottomRight.Y
                    };
                }
            }
            return rect;
        }
        public static uint ColorAsUInt(System.Windows.Media.Color color) {
            // The colour is packed as ARGB. For example, A=255, R=1, G=2, B=3 gives 0xFF010203. A
            // shifted alpha of 128 or more overflows int, but the unchecked cast to uint keeps the
            // bits.
            return (uint)((color.A << 24) + (color.R << 16) + (color.G << 8) + color.B);
        }
        public static System.Windows.Media.Color ColorFromString(string color) {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
        }
        public static RECT GetMovableArea(GameProcessInfo process, IHostWindow wnd) {
            RECT rect = new RECT();
            // Unlike the obsolete overload, both conditions must hold here to use the work area.
            if (wnd != null && wnd.Parameters.VisibleAsNormal && !wnd.Parameters.BindPositionToParent) {
                System.Windows.Rect r = SystemParameters.WorkArea;
                rect.left = (int)r.Left;
                rect.right = (int)r.Right;
                rect.top = (int)r.Top;
                rect.bottom = (int)r.Bottom;
                return rect;
            }
            rect.left = process.WorkingAreaLocation.X;
            rect.top = process.WorkingAreaLocation.Y;
            // Right and bottom are worked out from the size. For example, a location of (100,50)
            // with an 800x600 client gives a right of 900 and a bottom of 650.
            rect.right = rect.left + process.ClientAreaWidth;
            rect.bottom = rect.top + process.ClientAreaHeight;
            return rect;
        }
        public static IntPtr GetForegroundWindowIfLineage() {
            IntPtr foregroundWindow = Windows.GetForegroundWindow();
            System.Diagnostics.Process foregroundProcess = ProcessCache.GetWindowThreadProcess(foregroundWindow);
            // When the process cache has no entry for the window, the owning process is looked up
            // directly by its id.
            if (foregroundProcess == null && foregroundWindow != IntPtr.Zero) {
                Windows.GetWindowThreadProcessId(foregroundWindow, out uint processId);
                if (processId != 0) {
                    foregroundProcess = System.Diagnostics.Process.GetProcessById((int)processId);
                }
            }
            if (foregroundProcess != null && foregroundProcess.ProcessName.ToLower().Trim() == "l2") {
                return foregroundWindow;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// определение родительского контейнера, методом которого можно перевести целевые координаты согласно отступу
        /// </summary>
        public static SimpleRect GetActiveZoneForChildElement(this UIElement ancestor, UIElement elem, int dx, int dy, object tag) 
        {
            // dx and dy are an offset within elem. The zone's size is elem's rendered size,
            // rounded to whole pixels.
            var location = elem.TranslatePoint(new System.Windows.Point(dx, dy), ancestor);
            return new SimpleRect() { X = (int)Math.Round(location.X), Y = (int)Math.Round(location.Y), W = (int)Math.Round(elem.RenderSize.Width), H = (int)Math.Round(elem.RenderSize.Height), Tag = tag };
        }
        public static SimpleRect GetActiveZoneForChildElement(this UIElement ancestor, UIElement elem, int dx, int dy) 
        {
            return GetActiveZoneForChildElement(ancestor, elem, dx, dy, elem);
        }
        public static T FindChild<T>(this DependencyObject parent) where T : Visual 
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++) 
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                if (v == null) continue;
                if (v is T t) return t;
            }
            for (int i = 0; i < childrenCount; i++) 
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                if (v == null) continue;
                v = FindChild<T>(v);
                if (v != null) 
                { 
                    return (T)v; 
                }
            }
            return null;
        }
        public static IEnumerable<DependencyObject> FindChilds(this DependencyObject root, int depth) 
        {
            // The walk is pre-order, with each child yielded before its descendants. A depth of 0
            // yields only direct children.
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++) 
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                yield return child;
                if (depth > 0) 
                { 
                    foreach (DependencyObject grandChild in FindChilds(child, depth - 1)) 
                    {
                        yield return grandChild;
                    }
                }
            }
        }
        public static IEnumerable<DependencyObject> AllChilds(this DependencyObject root) 
        {
            return FindChilds(root,Int32.MaxValue);
        }

        public static IEnumerable<DependencyObject> AllParents(this DependencyObject root) {
            // The start element itself is excluded, and only visual parents are followed.
            DependencyObject current = VisualTreeHelper.GetParent(root);
            while (current != null) {
                yield return current;
                current = VisualTreeHelper.GetParent(current);
            }
        }
        public static T GetParent<T>(this DependencyObject subElement) where T : DependencyObject {
            return GetParent<T>(subElement, null);
        }
        public static T GetParent<T>(this DependencyObject subElement, UIElement potentialAncestorToStopTheSearch) where T : DependencyObject {
            for (DependencyObject parent, child = subElement; child != null; child = parent) {
                // The start element itself counts as a match. The type test runs before the stop
                // check, so a stop element of type T is returned.
                if (child is T t) {
                    return t;
                }
                if (child == potentialAncestorToStopTheSearch) {
                    return null;
                }
                parent = VisualTreeHelper.GetParent(child);
                // When there is no visual parent, the logical parent is used, so a search can
                // climb out of popups and detached content.
                if (parent == null && child is FrameworkElement fe) {
                    parent = fe.Parent;
                }
            }
            return default(T);
        }
        /// <summary>
        /// This works like GetParent but allows interface types such as IOverlayWindow, because T
        /// only needs to be a class.
        /// </summary>
        public static T FindAncestorOfType<T>(this DependencyObject subElement, UIElement potentialAncestorToStopTheSearch = null) where T : class {
            DependencyObject current = subElement;
            if (current != null) {
                while (current != null) {
                    if (current is T t) {
                        return t;
                    }
                    if (current == potentialAncestorToStopTheSearch) {
                        return null;
                    }
                    var next = VisualTreeHelper.GetParent(current);
                    if (next == null) {
                        if (current is FrameworkElement fe) {
                            current = fe.Parent;
                            continue;
                        }
                    }
                    current = next;
                }
            }
            return null;
        }
        public static void InvalidateOverlayWindow(this UIElement element) {
            var r = element.FindAncestorOfType<IOverlayWindow>();
            if (r != null) {
                r.InvalidateContents();
            }
        }
        /// <summary>
        /// Renders the element at its laid-out size into a 96 dpi bitmap; null while it has no size.
        /// </summary>
        public static BitmapSource RenderToBitmap(this FrameworkElement element) {
            if ((int)element.ActualWidth <= 0 || (int)element.ActualHeight <= 0) {
                return null;
            }
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            return bitmap;
        }
        public static System.Windows.Input.MouseButton Convert(this MouseButton button) {
            // The cast keeps the numeric value, so both enums must use the same numbers for each
            // button.
            return (System.Windows.Input.MouseButton)button;
        }
    }
}
