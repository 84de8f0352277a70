using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Informer.Classes;
using Informer.Common.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using Informer.Online.Core.IPC;
using Informer.Online.Forms.Controls;
using Informer.Online.Forms.Interfaces;
using Informer.Online.Classes.WinApi;
using System.Windows.Controls.Primitives;

namespace Informer.Online.Forms.Classes
{
    public class BasicWindowFunctions : IFreeMoveWindow
    {
        string iniSection;
        HostShowParameters parameters;
        POINT screenToClientDifference;
        RECT workingRect;
        RECT windowMustVisibleRect;
        int left, top;
        object parentObject;
        GameProcessInfo currentProcess;

        public int Left { get { return left; } }
        public int Top { get { return top; } }

        public int LeftAbsolute { get { return left + screenToClientDifference.X; } }
        public int TopAbsolute { get { return top + screenToClientDifference.Y; } }

        public int Width { get { return windowMustVisibleRect.right - windowMustVisibleRect.left; }  }
        public int Height { get { return windowMustVisibleRect.bottom - windowMustVisibleRect.top; } }

        List<SimpleRect> onHoverZones = new List<SimpleRect>();

        public event Func<GameProcessInfo, RECT> OnRequestMustVisibleArea;
        public event Func<GameProcessInfo, IEnumerable<SimpleRect>> OnGetActiveZones;
        public event Func<GameProcessInfo, SimpleRect, int, int, MouseButton, bool> OnMouseButtonDown;
        public event Action<GameProcessInfo, SimpleRect, int, int, MouseButton> OnMouseButtonUp;
        public event Action<GameProcessInfo, SimpleRect, int, int, MouseButton> OnMouseButtonClick;
        public event Action<GameProcessInfo, SimpleRect, int, int, MouseButton> OnMouseButtonDblClick;
        public event Action<GameProcessInfo, int, int> OnMouseMove;
        public event Action<GameProcessInfo, IEnumerable<SimpleRect>, int, int> OnMouseHover;
        public event Action<GameProcessInfo, IEnumerable<SimpleRect>, int, int> OnMouseLeave;
        public event Action<GameProcessInfo> OnWindowPositionChanged;

        public BasicWindowFunctions(object _parentObject, GameProcessInfo _currentProcess, string _iniSection, HostShowParameters _parameters)
        {
            parentObject = _parentObject;
            currentProcess = _currentProcess;
            iniSection = _iniSection;
            parameters = _parameters;
            screenToClientDifference = new POINT(0,0);
        }

        /// <summary>
        /// Returns the area the window may move in and, as a side effect, updates
        /// screenToClientDifference. As a normal window this is the desktop work area with no
        /// offset. As an overlay it is the game client rectangle at origin 0,0, offset by the
        /// client location.
        /// </summary>
        public RECT GetMovableArea()
        {
            RECT realWorkingRect = new RECT() { left = 0, right = 0 };

            if(parameters.VisibleAsNormal)
            {
                screenToClientDifference = new POINT(0, 0);
                var workArea = System.Windows.SystemParameters.WorkArea;
                realWorkingRect.left = (int)(workArea.Left);
                realWorkingRect.right = (int)(workArea.Right);
                realWorkingRect.top = (int)(workArea.Top);
                realWorkingRect.bottom = (int)(workArea.Bottom);

            } else
            {
                screenToClientDifference = currentProcess.WorkingAreaLocation;
                realWorkingRect.right = currentProcess.ClientAreaWidth;
                realWorkingRect.bottom = currentProcess.ClientAreaHeight;
            }
            return realWorkingRect;
        }

        /// <summary>
        /// Clamps left/top so the must-visible rectangle stays inside the movable area. Top is
        /// clamped before bottom, and left before right, so when the window is larger than the
        /// area, the bottom/right edge wins. Example: area width 800, must-visible right 300, left
        /// 600 becomes 500.
        /// </summary>
        public void CheckAndSetPosition(bool init, bool save)
        {
            workingRect = GetMovableArea();
            if(this.OnRequestMustVisibleArea != null)
            {
                windowMustVisibleRect = this.OnRequestMustVisibleArea(currentProcess);
            }
            // An empty or unknown game area, such as a minimized client, leaves the position
            // untouched and skips saving.
            if (workingRect.right <= workingRect.left)
            {
                return;
            }

            // On init the saved X/Y from this window's ini section replace the current position.
            // Missing or invalid values fall back to 0.
            if(init)
            {
                left = Helper.asInt(Globals.Config.Get("X", iniSection), 0);
                top = Helper.asInt(Globals.Config.Get("Y", iniSection), 0);
            }

            POINT workingArea = new POINT(workingRect.right - workingRect.left, workingRect.bottom - workingRect.top);

            if (top + windowMustVisibleRect.top < 0)
                top = -windowMustVisibleRect.top;

            if (top + windowMustVisibleRect.bottom > workingArea.Y)
                top = workingArea.Y - windowMustVisibleRect.bottom;

            if (left + windowMustVisibleRect.left < 0)
                left = -(windowMustVisibleRect.left);

            if (left + windowMustVisibleRect.right > workingArea.X)
                left = workingArea.X - windowMustVisibleRect.right;

            if(save)
            {
                Globals.Config.Set("X", left.ToString(), iniSection);
                Globals.Config.Set("Y", top.ToString(), iniSection);
            }
        }

        public static bool BasicOnMouseLeave(GameProcessInfo process, object Tag)
        {
            bool rtn = false;
            if(Tag is Button btnu)
            {
                if (btnu.IsEnabled) VisualStateManager.GoToState(btnu, "Normal", true);
                rtn = true;
            } else if (Tag is CheckBox || Tag is RadioButton)
            {
                VisualStateManager.GoToState(Tag as Control, "Normal", true);
                rtn = true;
            }
            return rtn;
        }

        /// <summary>
        /// Shared across all instances: only one button can show the pressed look at a time.
        /// </summary>
        static object lastMouseDownTag = null;

        public static bool BasicOnMouseDown(GameProcessInfo process, object Tag, MouseButton button)
        {
            if(button == MouseButton.Left)
            {
                lastMouseDownTag = Tag;
                return BasicOnMouseEnter(process, Tag, true);
            }
            return false;
        }

        public static bool BasicOnMouseUp(GameProcessInfo process, object Tag, MouseButton button)
        {
            bool rtn = false;
            if(button == MouseButton.Left)
            {
                rtn = BasicOnMouseLeave(process, Tag);
                lastMouseDownTag = null;
            }
            return rtn;
        }

        /// <summary>
        /// A null mousePressed means pressed only if this tag received the last left mouse-down.
        /// That way, re-entering the held button shows Pressed again instead of MouseOver.
        /// </summary>
        public static bool BasicOnMouseEnter(GameProcessInfo process, object Tag, Nullable<bool> mousePressed)
        {
            bool rtn = false;
            if(Tag is Button btn)
            {
                if (btn.IsEnabled)
                {
                    bool isMousePressed = mousePressed ?? (Tag == BasicWindowFunctions.lastMouseDownTag);
                    VisualStateManager.GoToState(btn, isMousePressed ? "Pressed" : "MouseOver", true);
                    rtn = true;
                }
            } else if(Tag is CheckBox || Tag is RadioButton)
            {
                VisualStateManager.GoToState(Tag as Control, "MouseOver", true);
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Collects hit rectangles for interactive controls by walking content, decorators and
        /// panels. ax/ay accumulate the offset of each element from the root. Content not yet
        /// attached to a visual tree is skipped, because TransformToAncestor needs a connected
        /// tree.
        /// </summary>
        public static IEnumerable<SimpleRect> GetRectsForControl(object uc, double ax, double ay) 
        {
            List<SimpleRect> rtn = new List<SimpleRect>();
            if (uc != null)
            {
                if(uc is ContentControl cuc)
                {
                    var visual = cuc.Content as System.Windows.Media.Visual;
                    if(visual != null && System.Windows.Media.VisualTreeHelper.GetParent(visual) != null)
                    { 
                        var ttfa = visual.TransformToAncestor(cuc);                    
                        var pointToCheck = ttfa.Transform(new System.Windows.Point(0, 0));
                        rtn.AddRange(BasicWindowFunctions.GetRectsForControl(visual, ax+pointToCheck.X, ay+pointToCheck.Y));
                    }
                } else if(uc is Decorator dec)
                {
                    if(dec.Child != null)
                    {
                        var ttfa = dec.Child.TransformToAncestor(dec);
                        var pointToCheck = ttfa.Transform(new System.Windows.Point(0, 0));
                        rtn.AddRange(BasicWindowFunctions.GetRectsForControl(dec.Child, ax+pointToCheck.X, ay+pointToCheck.Y));
                    }
                } else if(uc is Panel pnl)
                {
                    foreach(var vis in pnl.Children)
                    {
                        var ttfa = (vis as System.Windows.Media.Visual).TransformToAncestor(pnl);
                        if (pnl.FlowDirection == System.Windows.FlowDirection.LeftToRight)
                        {
                            var pointToCheck = ttfa.Transform(new System.Windows.Point(0, 0));
                            rtn.AddRange(BasicWindowFunctions.GetRectsForControl(vis, ax + pointToCheck.X, ay + pointToCheck.Y));
                        }
                        if (pnl.FlowDirection == System.Windows.FlowDirection.RightToLeft)
                        {
                            var pointToCheck = ttfa.Transform(new System.Windows.Point(0, 0));
                            if (vis is System.Windows.FrameworkElement fe)
                                rtn.AddRange(BasicWindowFunctions.GetRectsForControl(vis, ax - pointToCheck.X - fe.ActualWidth, ay + pointToCheck.Y));
                            else
                                rtn.AddRange(BasicWindowFunctions.GetRectsForControl(vis, ax - pointToCheck.X, ay + pointToCheck.Y));
                        }
                    }

                }

                // Checked after recursion, so a container such as a Button contributes both its
                // own rectangle and those of interactive children. Sizes are truncated while the
                // position is rounded.
                if(uc is CheckBox || uc is RadioButton || uc is ComboBox || uc is Button || uc is InfoTextBox)
                {
                    var fe = uc as System.Windows.FrameworkElement;
                    rtn.Add(new SimpleRect()
                    {
                        X = (int)Math.Round(ax), Y = (int)Math.Round(ay), W = (int)fe.ActualWidth, H = (int)fe.ActualHeight,
                        Tag = uc
                    }); 
                }
            }
            return rtn;
        }

        /// <summary>
        /// Reads one mouse-state record from the game's shared memory block. Layout used here: byte
        /// 0 is the left button state, byte 1 is non-zero while the right button is down, bytes
        /// 4..7 and 8..11 are the X and Y as little-endian Int32. Records of any other type are
        /// ignored; a record shorter than 12 bytes would make BitConverter throw.
        /// </summary>
        public void ProcessMouseFromGameData(GameProcessInfo process, IPC_HeaderLink link)
        {
            if(link.Type == (byte) GDIDataType.MouseState)
            {
                var dta = new byte[link.size];
                process.SharedBlocks.ExternalFileMap.ReadArray((long)link.Address, dta, 0, (int)link.size);
                MouseButtonState leftButton = (MouseButtonState)dta[0];
                bool rightButton = dta[1] != 0;
                int xMouse = BitConverter.ToInt32(dta, 4);
                int yMouse = BitConverter.ToInt32(dta, 8);
                // The window is raised in the process Z order only when the mouse action was
                // consumed by one of its zones.
                if(ProcessHiddenMouseAction(leftButton, rightButton, xMouse, yMouse))
                    process.ZOrder.MoveToTop(parentObject);
            }
        }

        MouseButtonState prevLeftButtonPressed;
        int prevMouseX, prevMouseY;
        SimpleRect mouseDownZone;
        bool captureMouseByControl;
        bool inWindowMoveMode;
        int mouseX, mouseY;

        /// <summary>
        /// Turns raw game mouse samples into down, up, click, double-click, move, hover and leave
        /// events. State carries over between calls through the prev* fields, so every sample must
        /// pass through here in order. Overlay mode only: nothing happens when the window is shown
        /// as a normal window or no zone provider is attached.
        /// </summary>
        public bool ProcessHiddenMouseAction(MouseButtonState leftButtonPressed, bool rightButtonPressed, int xMouseAbsolute, int yMouseAbsolute)
        { 
            bool rtn = false;
            if(!parameters.VisibleAsNormal && this.OnGetActiveZones != null)
            {
                // xdiff/ydiff are window-relative, xMouse/yMouse are client-relative. For example,
                // absolute X 500 with a client offset of 100 and left 50 gives xMouse 400 and
                // xdiff 350.
                int xdiff = (xMouseAbsolute - this.left - workingRect.left - screenToClientDifference.X);
                int ydiff = (yMouseAbsolute - this.top - workingRect.top - screenToClientDifference.Y);
                int xMouse = (xMouseAbsolute - workingRect.left - screenToClientDifference.X);
                int yMouse = (yMouseAbsolute - workingRect.top - screenToClientDifference.Y);

                // Zone hit-testing uses absolute coordinates, while the window bounds test below
                // uses client coordinates. The query is deferred, so it is re-run each time it is
                // enumerated.
                var allActivatedZones = this.OnGetActiveZones(currentProcess).Where(z => z.isIn(xMouseAbsolute, yMouseAbsolute));
                // Pressed2 is handled before the plain mouse-down branch. When the down handler
                // returns true, a double-click is raised straight away, and the control does not
                // keep capture.
                if (leftButtonPressed == MouseButtonState.Pressed2)
                {
                    if ((xMouse >= left) && (xMouse < Left + Width) && (yMouse >= Top) && (yMouse < Top + Height)) // intersect for controller
                    {
                        mouseDownZone = allActivatedZones.FirstOrDefault();
                        if (mouseDownZone != null)
                        {
                            if (this.OnMouseButtonDown?.Invoke(currentProcess, mouseDownZone, xdiff, ydiff, MouseButton.Left) ?? false)
                            {
                                this.OnMouseButtonDblClick?.Invoke(currentProcess, mouseDownZone, xdiff, ydiff, MouseButton.Left);
                            }
                            captureMouseByControl = false;
                            rtn = true;
                        }
                    }
                } else if (leftButtonPressed == MouseButtonState.Pressed1 && prevLeftButtonPressed == MouseButtonState.Released && !captureMouseByControl) // Mouse Down
                {
                    if ((xMouse >= left) && (xMouse < Left + Width) && (yMouse >= Top) && (yMouse < Top + Height)) // intersect for controller
                    {
                        mouseDownZone = allActivatedZones.FirstOrDefault();
                        if (mouseDownZone != null)
                        {
                            // A true result from the down handler puts the window into drag mode.
                            // The zone captures the mouse either way.
                            if (this.OnMouseButtonDown?.Invoke(currentProcess, mouseDownZone, xdiff, ydiff, MouseButton.Left) ?? false)
                                MovableArea_MouseDown();
                            captureMouseByControl = true;
                            rtn = true;
                        }

                    }
                } else {

                    // Capture is cleared before the bounds test, so releasing outside the window
                    // still ends the drag through MovableArea_MouseUp.
                    if (leftButtonPressed == MouseButtonState.Released && captureMouseByControl)                    // Mouse Up
                    {
                        captureMouseByControl = false;
                        if ((xMouse >= Left) && (xMouse < Left + Width) && (yMouse >= Top) && (yMouse < Top + Height))
                        {
                            var releaseInRect = allActivatedZones.FirstOrDefault();
                            this.OnMouseButtonUp?.Invoke(currentProcess, releaseInRect, xdiff, ydiff, MouseButton.Left);
                            if (releaseInRect != null && mouseDownZone != null)                  // Mouse up in same element, have Click
                            {
                                // A click needs the release to land on a tag equal to the press's
                                // with the same bounds. A zone rebuilt with a different size
                                // between down and up yields no click.
                                if (Equals(mouseDownZone?.Tag, releaseInRect.Tag) && releaseInRect.EqualBounds(mouseDownZone))
                                {
                                    // A release that directly follows a Pressed2 sample is
                                    // reported as a double-click, not a click.
                                    if (prevLeftButtonPressed == MouseButtonState.Pressed2)
                                        this.OnMouseButtonDblClick?.Invoke(currentProcess, mouseDownZone, xdiff, ydiff, MouseButton.Left);
                                    else
                                        this.OnMouseButtonClick?.Invoke(currentProcess, mouseDownZone, xdiff, ydiff, MouseButton.Left);
                                }
                            }
                            rtn = true;
                        }
                        MovableArea_MouseUp();
                    }

                    // Leave is computed before onHoverZones is replaced. Zones whose tag is no
                    // longer under the cursor leave, and only tagged zones are kept as hovered.
                    // Move events go out only while a control holds capture.
                    if (prevMouseX != xMouse || prevMouseY != yMouse)                               // Mouse move handle
                    {
                        var leaveZones = onHoverZones.Where(z => !allActivatedZones.Where(az => (az.Tag == z.Tag)).Any()).ToList();
                        this.onHoverZones = allActivatedZones.Where(z => z.Tag != null).ToList();
                        if (captureMouseByControl) {                                                
                            if (inWindowMoveMode) { MovableArea_MouseMove(); };
                            this.OnMouseMove?.Invoke(currentProcess, xdiff, ydiff);
                        }
                        if (leaveZones.Any())
                            this.OnMouseLeave?.Invoke(currentProcess, leaveZones, xdiff, ydiff);

                        if (onHoverZones.Any())
                        {
                            this.OnMouseHover?.Invoke(currentProcess, onHoverZones, xdiff, ydiff);
                        }
                    }
                }                
                // Previous state is updated on every sample, even unconsumed ones, so press
                // transitions are measured against the last sample seen.
                this.prevLeftButtonPressed = leftButtonPressed;
                prevMouseX = xMouse;
                prevMouseY = yMouse;
            }

            return rtn;
        }


        /// <summary>
        /// Stores the window offset from the cursor so that later moves keep the grab point fixed
        /// under the mouse.
        /// </summary>
        public void MovableArea_MouseDown()
        {
            inWindowMoveMode = true;
            var mse = System.Windows.Forms.Control.MousePosition;
            mouseX = this.Left - mse.X;
            mouseY = this.Top - mse.Y;
        }

        public void MovableArea_MouseUp()
        {
            if (inWindowMoveMode)
            {
                inWindowMoveMode = false;
                CheckAndSetPosition(false, true);
            }
        }

        public void MovableArea_MouseMove()
        {
            if (inWindowMoveMode)
            {
                var mse = System.Windows.Forms.Control.MousePosition;
                int nx = mse.X + mouseX;
                int ny = mse.Y + mouseY;
                // Positions of 1 or 2 snap to 0, giving a small snap to the top and left edges.
                if (nx < 3 && nx > 0)
                    nx = 0;
                if (ny < 3 && ny > 0)
                    ny = 0;

                this.left = nx;
                this.top = ny;

                // While dragging the position is clamped but not saved. It is saved once, on mouse
                // up.
                CheckAndSetPosition(false, false);
                this.OnWindowPositionChanged?.Invoke(currentProcess);
            }
        }

    }

    public class FontProperties
    {
        public FontProperties(Control c)
        {
            if(c != null)
            {
                FontFamily = c.FontFamily;
                FontSize = c.FontSize;
                FontStyle = c.FontStyle;
                FontStretch = c.FontStretch;
                FontWeight = c.FontWeight;
            } else
            {
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI, Tahoma");
                FontSize = 12;
                FontStyle = FontStyles.Normal;
                FontStretch = FontStretches.Normal;
                FontWeight = FontWeights.Normal;
            }
        }
        public System.Windows.Media.FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
        public FontStretch FontStretch { get; set; }
        public FontWeight FontWeight { get; set; }
    }

    public class HostedControlKeyboardListener : IKeyboardListener
    {
        IHostWindow _win;

        public HostedControlKeyboardListener(IHostWindow win)
        {
            _win = win;
        }

        public void ProcessKeyboardEvent(IPC_KeyboardHook_Event key)
        {
            _win.SendToHostedControl(key);
        }
    }


    public class HostShowParameters
    {
        public HostShowParameters()
        {
            ClosePrev = false;
            BindPositionToParent = false;
            VisibleAsNormal = false;
            SkipUpdateSettingsForControl = false;
            HideOnDirect3D = false;
            MinimumHeight = 12;
            MinimumWidth = 100;
            AllowHResize = AllowVResize = true;
            PrimaryProcessOnly = false;
            TraceMouse = false;
            HideWhenClosed = false;
            OverlayAnimationLength = new TimeSpan(0);
        }
        public bool VisibleAsNormal { get; set; }                           // Visible as non-overlay window

        public bool ClosePrev { get; set; }                                 // Close previously window with the same name

        public bool BindPositionToParent { get; set; }                      // Position window related the control position bind to

        public int MinimumWidth { get; set; }

        public int MinimumHeight { get; set; }

        public int MaximumWidth { get; set; }

        public int MaximumHeight { get; set; }

        public bool SkipUpdateSettingsForControl { get; set; }

        public bool HideOnDirect3D { get; set; }
        public bool HideAllElements { get; set; }

        public bool HilightActiveZones { get; set; }

        public bool AllowHResize { get; set; }

        public bool AllowVResize { get; set; }

        public bool PrimaryProcessOnly { get; set; }

        public bool TraceMouse { get; set; }

        public bool HideWhenClosed { get; set; }

        public bool IndependentWindow { get; set; }

        public TimeSpan OverlayAnimationLength { get; set; }
    }

    public class HostWindowsController
    {
        protected static Dictionary<string, IHostWindow> windows = new Dictionary<string, IHostWindow>();

        public static void AdjustIndependentWindows(GameProcessInfo process)
        {
            // Window keys end in "/processId", as built by LinkedToProcessWindowName. The slash
            // keeps process ids distinct: "/12" does not match a key ending in "/112".
            var processMark = "/" + process.ProcessId;
            windows.Where(p => p.Key.EndsWith(processMark) && p.Value.Parameters != null).Select(p => p.Value).Where(p => p.Parameters.IndependentWindow).ToList().ForEach(p => 
            {               
                p.SetRelativePositionWindow(process, false);
            });
        }

        public static string LinkedToProcessWindowName(string winName, GameProcessInfo process)
        {
            return winName + "/" + process.ProcessId.ToString();
        }

        public static bool IsLinkedToProcessWindowName(string winName, GameProcessInfo process)
        {
            var processMark = "/" + process.ProcessId;
            return winName.EndsWith(processMark);
        }

        public static IHostWindow SearchWindow(string winName)
        {
            if (windows.ContainsKey(winName))
                return windows[winName];
            return null;
        }

        public static IEnumerable<IHostWindow> EnumerateWindows(string namePrefix)
        {
            foreach (var w in windows)
            {
                if(w.Key.StartsWith(namePrefix))
                    yield return w.Value;
            }
        }

        /// <summary>
        /// The window leaves the registry before Close, so any lookup during closing no longer
        /// finds it. Its hide flags are set first so it stops drawing.
        /// </summary>
        public static void RemoveAndCloseWindow(string winName)
        {
            if(windows.ContainsKey(winName))
            {
                var win = windows[winName];
                windows.Remove(winName);
                win.Parameters.HideAllElements = true;
                win.Parameters.HideOnDirect3D = true;
                win.Parameters.VisibleAsNormal = false;
                win.Close();
            }
        }

        public static void RemoveAndCloseWindowsForProcess(uint processId)
        {
            var suffix = "/" + processId.ToString();

            // ToList copies the matching windows before removal so the dictionary is not modified
            // while it is being enumerated. Matching is by HostName, not by the dictionary key.
            foreach (var win in windows.Values.Where(win => win.HostName.EndsWith(suffix)).ToList())
            {
                string winName = win.HostName;
                windows.Remove(winName);
                win.Parameters.HideAllElements = true;
                win.Parameters.HideOnDirect3D = true;
                win.Parameters.VisibleAsNormal = false;
                win.Close();
            }
        }

        public static void AddWindow(string winName, IHostWindow ctl)
        {
            // Dictionary.Add throws when the name is already registered.
            windows.Add(winName, ctl);
        }

        public static void RemoveWindow(IHostWindow ihostWindow)
        {
            var sels = windows.Where(p => p.Value == ihostWindow);
            if(sels.Any())
                windows.Remove(sels.First().Key);
        }

        public static IHostWindow SearchWindow(string pureWinName, GameProcessInfo process)
        {
            return SearchWindow(HostWindowsController.LinkedToProcessWindowName(pureWinName, process));
        }
    }

    public class ImageCache
    {
        static Dictionary<ImageType, Dictionary<string, ImageCachedItem>> cache = new Dictionary<ImageType, Dictionary<string, ImageCachedItem>>();

        /// <summary>
        /// Entries are created lazily and kept for the whole lifetime, keyed only by type and key,
        /// not by process. The first process to request a key decides the cached image. A skill
        /// missing from the dictionary makes the indexer behaviour decide the outcome; a null image
        /// falls back to the default image.
        /// </summary>
        public static ImageCachedItem Get(GameProcessInfo process, ImageType imageType, string key)
        {
            if(!cache.ContainsKey(imageType))
            {
                cache.Add(imageType, new Dictionary<string, ImageCachedItem> ());                
            }
            if (!cache[imageType].ContainsKey(key))
            {
                switch (imageType)
                {
                    case ImageType.Skill:
                        cache[imageType].Add(key, new ImageCachedItem(process.Dictionary.Skills[key]?.GetImage() ?? process.Dictionary.ImageStorage.DefaultImage));
                        break;
                    case ImageType.Image:
                        cache[imageType].Add(key, new ImageCachedItem(process.Dictionary.ImageStorage.GetImage(key, null)));
                        break;
                    default:
                        cache[imageType].Add(key, new ImageCachedItem(process.Dictionary.ImageStorage.DefaultImage));
                        break;
                }
            }
            return cache[imageType][key];
        }
    }


}
