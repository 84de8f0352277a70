using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Informer.Classes;
using Informer.Common.Classes;
using Informer.Common.Interfaces;
using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Classes;
using Informer.Online.Forms.Interfaces;

namespace Informer.Online.Forms
{
    /// <summary>
    /// The WPF twin of HostWindowForm: a WPF control under a caption strip, shown as a normal
    /// window when Parameters.VisibleAsNormal, else never shown and drawn into the game overlay.
    /// Position and size are kept under "Online." + name (+ the control's ConfigSuffix) and held
    /// inside the game area by a BasicWindowFunctions, which also turns the overlay's mouse
    /// samples into events for the caption and the hosted control.
    /// </summary>
    public class WPFHostWindow : Window, IHostWindow, IOverlayWindow
    {
        private const int CaptionHeight = 22;

        private readonly string winName;
        private readonly string iniSection;
        private readonly FrameworkElement ctl;
        private readonly HostShowParameters parameters;
        private readonly BasicWindowFunctions windowFunctions;
        private Skin skin;
        private OverlayTexture windowTexture;
        private object pressedTag;
        private MouseButtonState leftButtonState;
        private Point sizeCornerGrip;

        private readonly Grid layoutRoot = new Grid();
        private readonly Grid captionBar = new Grid { Height = CaptionHeight, Background = Brushes.Transparent };
        private readonly Border captionLeft = new Border();
        private readonly Border captionRight = new Border();
        private readonly TextBlock captionText = new TextBlock
        {
            Foreground = new SolidColorBrush(Color.FromRgb(255, 224, 192)),
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(30, 0, 0, 0)
        };
        private readonly Button closeButton = new Button
        {
            Content = "X",
            Width = 20,
            Height = 20,
            FontWeight = FontWeights.Bold,
            Foreground = Brushes.White,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0)
        };
        private readonly Border contentHost = new Border();
        private readonly Border sizeCorner = new Border
        {
            Width = 16,
            Height = 16,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Background = Brushes.Transparent,
            Cursor = System.Windows.Input.Cursors.SizeNWSE
        };

        private WPFHostWindow(string winName, FrameworkElement ctl, HostShowParameters parameters, GameProcessInfo process)
        {
            this.winName = winName;
            this.ctl = ctl;
            this.parameters = parameters;
            iniSection = "Online." + winName + ((ctl as IConfigSuffix)?.ConfigSuffix ?? "");

            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Background = Brushes.Black;
            Width = Math.Max(parameters.MinimumWidth, Helper.asInt(Globals.Config.Get("W", iniSection)));
            Height = Math.Max(parameters.MinimumHeight, Helper.asInt(Globals.Config.Get("H", iniSection)));

            // The hosted control sits in the window's logical tree, so its parent walk finds the
            // window.
            layoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutRoot.RowDefinitions.Add(new RowDefinition());
            DockPanel.SetDock(closeButton, Dock.Right);
            captionBar.Children.Add(captionLeft);
            captionBar.Children.Add(captionRight);
            captionBar.Children.Add(new DockPanel { Children = { closeButton, captionText } });
            Grid.SetRow(contentHost, 1);
            Grid.SetRow(sizeCorner, 1);
            layoutRoot.Children.Add(captionBar);
            layoutRoot.Children.Add(contentHost);
            layoutRoot.Children.Add(sizeCorner);
            contentHost.Child = ctl;
            Content = layoutRoot;

            windowFunctions = new BasicWindowFunctions(this, process, iniSection, parameters);
            // The whole window is kept inside the game area and takes the overlay's mouse.
            windowFunctions.OnRequestMustVisibleArea += p => new RECT { right = (int)Width, bottom = (int)Height };
            windowFunctions.OnGetActiveZones += p => GetActiveZones();
            windowFunctions.OnWindowPositionChanged += p =>
            {
                ApplyPosition();
                RequereRefreshDrawOverlay = true;
            };
            windowFunctions.OnMouseButtonDown += OverlayMouseDown;
            windowFunctions.OnMouseButtonUp += OverlayMouseUp;
            windowFunctions.OnMouseButtonClick += OverlayClick;
            windowFunctions.OnMouseButtonDblClick += (p, zone, x, y, button) => MouseHandler?.OnDoubleClick(p.Overlay, zone.Tag, button);
            windowFunctions.OnMouseMove += (p, x, y) => MouseHandler?.OnMouseMove(p.Overlay, pressedTag, x - DecorWidth, y - DecorHeight);
            windowFunctions.OnMouseHover += (p, zones, x, y) =>
            {
                foreach (var zone in zones)
                {
                    RequereRefreshDrawOverlay |= BasicWindowFunctions.BasicOnMouseEnter(p, zone.Tag, null);
                    MouseHandler?.OnMouseEnter(p.Overlay, zone.Tag);
                }
            };
            windowFunctions.OnMouseLeave += (p, zones, x, y) =>
            {
                foreach (var zone in zones)
                {
                    RequereRefreshDrawOverlay |= BasicWindowFunctions.BasicOnMouseLeave(p, zone.Tag);
                    MouseHandler?.OnMouseLeave(p.Overlay, zone.Tag);
                }
            };

            // A normal window is moved by its caption and sized by its corner with the real mouse.
            closeButton.Click += (s, e) => Close();
            captionBar.MouseLeftButtonDown += (s, e) =>
            {
                if (Movable && captionBar.CaptureMouse())
                    windowFunctions.MovableArea_MouseDown();
            };
            captionBar.MouseMove += (s, e) => windowFunctions.MovableArea_MouseMove();
            captionBar.MouseLeftButtonUp += (s, e) =>
            {
                captionBar.ReleaseMouseCapture();
                windowFunctions.MovableArea_MouseUp();
            };
            sizeCorner.MouseLeftButtonDown += (s, e) =>
            {
                sizeCornerGrip = e.GetPosition(sizeCorner);
                sizeCorner.CaptureMouse();
            };
            sizeCorner.MouseMove += (s, e) =>
            {
                if (sizeCorner.IsMouseCaptured)
                {
                    var cursor = e.GetPosition(this);
                    Width = Math.Max(parameters.MinimumWidth, cursor.X + sizeCorner.Width - sizeCornerGrip.X);
                    Height = Math.Max(parameters.MinimumHeight, cursor.Y + sizeCorner.Height - sizeCornerGrip.Y);
                }
            };
            sizeCorner.MouseLeftButtonUp += (s, e) => sizeCorner.ReleaseMouseCapture();
            // The size is saved only once the window is shown, so its first sizing is not stored.
            SizeChanged += (s, e) =>
            {
                if (IsLoaded)
                {
                    Globals.Config.Set("W", ((int)ActualWidth).ToString(), iniSection);
                    Globals.Config.Set("H", ((int)ActualHeight).ToString(), iniSection);
                }
            };

            if (ctl is IHostedControl hostedControl)
            {
                captionText.Text = hostedControl.Caption;
                hostedControl.SetParentForm(this);
                closeButton.Visibility = hostedControl.HideCloseButton ? Visibility.Collapsed : Visibility.Visible;
                hostedControl.OnLoading();
            }

            windowFunctions.CheckAndSetPosition(true, false);
            ApplyPosition();
            LayOutContent();
        }

        /// <summary>
        /// Windows are unique by name. An existing one is reused unless ClosePrev asks for a fresh
        /// instance; a new one is shown only as a normal window, else flagged for the next
        /// overlay draw.
        /// </summary>
        public static IHostWindow Show(string winName, FrameworkElement ctl, HostShowParameters parameters, GameProcessInfo process)
        {
            IHostWindow window = HostWindowsController.SearchWindow(winName);

            if (window == null || parameters.ClosePrev)
            {
                if (window != null)
                {
                    HostWindowsController.RemoveAndCloseWindow(winName);
                }

                window = new WPFHostWindow(winName, ctl, parameters, process);

                if (parameters.VisibleAsNormal)
                {
                    window.Show();
                }
                else
                {
                    window.RequereRefreshDrawOverlay = true;
                }

                HostWindowsController.AddWindow(winName, window);
            }

            if (window.Parameters.VisibleAsNormal)
            {
                window.Activate();
            }

            return window;
        }

        /// <summary>
        /// Raised before the window closes; setting Cancel keeps it open.
        /// </summary>
        public new event Action<CancelEventArgs> Closing;

        public string WindowName => winName;
        public string HostName => winName;

        public string Text
        {
            get => captionText.Text;
            set => captionText.Text = value;
        }

        /// <summary>
        /// Draws the whole window, caption and content, into the overlay when the content cannot
        /// draw itself (it is no IDrawToOverlay).
        /// </summary>
        public bool DrawControlToOverlay { get; set; }

        public bool Visible
        {
            get => IsVisible;
            set => Visibility = value ? Visibility.Visible : Visibility.Hidden;
        }

        bool IHostWindow.TopMost { get => Topmost; set => Topmost = value; }

        public bool ShowCaption
        {
            get => captionBar.Visibility == Visibility.Visible;
            set
            {
                captionBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                RequereRefreshDrawOverlay = true;
            }
        }

        public bool Movable { get; set; } = true;

        public bool Sizeble
        {
            get => sizeCorner.Visibility == Visibility.Visible;
            set => sizeCorner.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public HostShowParameters Parameters => parameters;
        public bool TransparentContentBackground { get; set; }
        public bool IsClientSupportDrawToOverlay => ctl is IDrawToOverlay || DrawControlToOverlay;
        public bool RequereRefreshDrawOverlay { get; set; }
        public bool SupportsDrawToTexture => true;

        /// <summary>
        /// The caption strip is the only decoration; the content starts below it.
        /// </summary>
        public int DecorWidth => 0;
        public int DecorHeight => ShowCaption ? CaptionHeight : 0;

        private IOverlayMouseHandler MouseHandler => ctl as IOverlayMouseHandler;

        void IHostWindow.Activate() => Activate();

        public void InvalidateContents()
        {
            RequereRefreshDrawOverlay = true;
        }

        public bool ProcessHiddenMouseAction(GameProcessInfo process, MouseButtonState leftButtonPressed, bool rightButtonPressed, int x, int y)
        {
            leftButtonState = leftButtonPressed;
            return windowFunctions.ProcessHiddenMouseAction(leftButtonPressed, rightButtonPressed, x, y);
        }

        /// <summary>
        /// In screen coordinates: the close button and the caption strip while the caption shows,
        /// then the hosted control's zones at the content's place.
        /// </summary>
        public IEnumerable<SimpleRect> GetActiveZones()
        {
            var zones = new List<SimpleRect>();
            int x = windowFunctions.LeftAbsolute;
            int y = windowFunctions.TopAbsolute;

            if (ShowCaption)
            {
                zones.AddRange(BasicWindowFunctions.GetRectsForControl(captionBar, x, y));
                zones.Add(new SimpleRect(x, y, (int)Width, CaptionHeight) { Tag = captionBar });
            }

            if (MouseHandler != null)
            {
                zones.AddRange(MouseHandler.GetLocalActiveZones(x + DecorWidth, y + DecorHeight));
            }

            return zones;
        }

        /// <summary>
        /// A press on the caption of a movable window starts the drag; the second press of a
        /// double-click elsewhere returns true, so that it is raised as a double-click (no release
        /// follows it); any other press goes to the hosted control. x and y come relative to the
        /// window.
        /// </summary>
        private bool OverlayMouseDown(GameProcessInfo process, SimpleRect zone, int x, int y, MouseButton button)
        {
            if (zone.Tag == captionBar)
            {
                return Movable;
            }

            if (leftButtonState == MouseButtonState.Pressed2)
            {
                return true;
            }

            pressedTag = zone.Tag;
            RequereRefreshDrawOverlay |= BasicWindowFunctions.BasicOnMouseDown(process, zone.Tag, button);
            MouseHandler?.OnMouseDown(process.Overlay, zone.Tag, x - DecorWidth, y - DecorHeight, button);
            return false;
        }

        private void OverlayMouseUp(GameProcessInfo process, SimpleRect zone, int x, int y, MouseButton button)
        {
            RequereRefreshDrawOverlay |= BasicWindowFunctions.BasicOnMouseUp(process, pressedTag, button);
            MouseHandler?.OnMouseUp(process.Overlay, zone?.Tag, x - DecorWidth, y - DecorHeight, button);
            pressedTag = null;
        }

        /// <summary>
        /// Clicks the control of the zone as the real mouse would, then tells the hosted control.
        /// </summary>
        private void OverlayClick(GameProcessInfo process, SimpleRect zone, int x, int y, MouseButton button)
        {
            switch (zone.Tag)
            {
                case Button clickedButton:
                    clickedButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
                case CheckBox checkBox:
                    checkBox.IsChecked = checkBox.IsChecked != true;
                    break;
                case RadioButton radioButton:
                    radioButton.IsChecked = true;
                    break;
                case ComboBox comboBox when ctl is ICustomControlDraw customDraw:
                    customDraw.Combobox_Click(process.Overlay, comboBox, button.Convert());
                    break;
            }

            MouseHandler?.OnClick(process.Overlay, zone.Tag, button);
            RequereRefreshDrawOverlay = true;
        }

        /// <summary>
        /// Queues nothing for normal windows or HideOnDirect3D. The texture is created once and
        /// reused, redrawn only when asked, and queued at the window's place in the game area.
        /// </summary>
        public bool ClientDrawToOverlay(RenderQueue renderQueue, int oWidth, int oHeight, bool forceRedraw)
        {
            bool clientRedrawed = !forceRedraw;

            if (!parameters.VisibleAsNormal && !parameters.HideOnDirect3D)
            {
                if (forceRedraw || RequereRefreshDrawOverlay)
                {
                    if (windowTexture == null)
                    {
                        windowTexture = renderQueue.TextureManager.CreateTexture();
                    }

                    clientRedrawed = DrawToTexture(windowTexture);
                    RequereRefreshDrawOverlay = false;
                }

                if (windowTexture != null)
                {
                    renderQueue.AddCommand(new DrawSpriteCommand() { Texture = windowTexture, Position = new System.Drawing.PointF(windowFunctions.Left, windowFunctions.Top) });
                }
            }

            return clientRedrawed;
        }

        /// <summary>
        /// A window that is never shown gets no layout from WPF, so its content is laid out here
        /// at the window's size, when it is made (the controls' templates are then applied) and
        /// before each drawing.
        /// </summary>
        private void LayOutContent()
        {
            layoutRoot.Measure(new Size(Width, Height));
            layoutRoot.Arrange(new Rect(0, 0, Width, Height));
            layoutRoot.UpdateLayout();
        }

        private bool DrawToTexture(OverlayTexture texture)
        {
            layoutRoot.Background = Background;
            LayOutContent();

            texture.Width = (int)Width;
            texture.Height = (int)Height;
            texture.Clear();

            if (ctl is IDrawToOverlay drawToOverlay)
            {
                if (ShowCaption && drawToOverlay.IsDrawParentWindowSkin)
                {
                    texture.CopyFromBitmapSource(captionBar.RenderToBitmap());
                }

                return drawToOverlay.DrawToTexture(texture);
            }

            if (DrawControlToOverlay)
            {
                texture.CopyFromBitmapSource(layoutRoot.RenderToBitmap());
            }

            return DrawControlToOverlay;
        }

        public void SendToHostedControl(object obj)
        {
            if (obj is GameProcessInfo process)
            {
                skin = new Skin(process);
                LoadSkin();
            }

            if (ctl is IHostedControl hostedControl)
            {
                hostedControl.UpdateInformation(obj);
                Text = hostedControl.Caption;
            }
        }

        public void UpdateSettings()
        {
            LoadSkin();

            if (ctl is IHostedControl hostedControl)
            {
                Text = hostedControl.Caption;
            }

            (ctl as IUpdateSettingsFromHost)?.UpdateSettings();
            RequereRefreshDrawOverlay = true;
        }

        /// <summary>
        /// Paints the caption, the close button and the size corner with the image files that
        /// HostWindowForm.LoadSkin uses, and takes the window's background and button images from
        /// the skin. A skin that is no longer the selected one is replaced first.
        /// </summary>
        private void LoadSkin()
        {
            if (skin == null)
            {
                return;
            }

            if (skin.Name != skin.CurrentSkin)
            {
                skin = new Skin(skin.ProcessInfo);
            }

            captionBar.Background = skin.CreateWPFImageBrush("CaptionBg.png", Stretch.Fill);
            captionLeft.Background = skin.CreateWPFImageBrush("CaptionBgLeft.png", Stretch.None, AlignmentX.Left, AlignmentY.Top);
            captionRight.Background = skin.CreateWPFImageBrush("CaptionBgRight.png", Stretch.None, AlignmentX.Right, AlignmentY.Top);
            closeButton.Background = skin.CreateWPFImageBrush("CloseButton.png");
            sizeCorner.Background = skin.CreateWPFImageBrush("sizeCorner.png");

            var backgroundColor = skin.GetWindowConfig(winName.Split('/')[0])?.BackgroundColorHex;
            if (backgroundColor != null)
            {
                Background = new SolidColorBrush(WPFHelper.ColorFromString(backgroundColor));
            }

            // UpdateReources needs the skin's button image.
            if (skin.GetWPFImageSource(skin.Config.Button?.Normal, "c3_bigbutton.png") != null)
            {
                skin.UpdateReources(Resources);
            }

            RequereRefreshDrawOverlay = true;
        }

        /// <summary>
        /// Pumps the window's messages five times with 20 ms pauses, about 100 ms in all.
        /// </summary>
        public void ProcessEvents()
        {
            for (int i = 0; i < 5; ++i)
            {
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                Thread.Sleep(20);
            }
        }

        public void SetRelativePositionWindow(GameProcessInfo process, bool LoadSizeFromConfig = false)
        {
            if (LoadSizeFromConfig)
            {
                Width = process.ClientConfig.GetConfigInt("W", iniSection, Globals.Config);
                Height = process.ClientConfig.GetConfigInt("H", iniSection, Globals.Config);
            }

            windowFunctions.CheckAndSetPosition(true, false);
            ApplyPosition();
        }

        public SimpleRect GetRect()
        {
            return new SimpleRect(Helper.asInt(Globals.Config.Get("X", iniSection)),
                Helper.asInt(Globals.Config.Get("Y", iniSection)),
                Helper.asInt(Globals.Config.Get("W", iniSection)),
                Helper.asInt(Globals.Config.Get("H", iniSection)));
        }

        /// <summary>
        /// Stores the rectangle, then places the window by it, kept inside the game area.
        /// </summary>
        public void SetRect(GameProcessInfo process, SimpleRect r)
        {
            Globals.Config.Set("X", r.X.ToString(), iniSection);
            Globals.Config.Set("Y", r.Y.ToString(), iniSection);
            Globals.Config.Set("W", r.W.ToString(), iniSection);
            Globals.Config.Set("H", r.H.ToString(), iniSection);
            Width = r.W;
            Height = r.H;
            windowFunctions.CheckAndSetPosition(true, true);
            ApplyPosition();
            RequereRefreshDrawOverlay = true;
        }

        public void StartVisualTransition()
        {
        }

        /// <summary>
        /// The screen place of a normal window; an overlay window is drawn at windowFunctions'
        /// Left and Top instead.
        /// </summary>
        private void ApplyPosition()
        {
            Left = windowFunctions.LeftAbsolute;
            Top = windowFunctions.TopAbsolute;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Closing?.Invoke(e);

            if (!e.Cancel)
            {
                (ctl as IHostedControl)?.OnClosing();
            }

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            HostWindowsController.RemoveWindow(this);
            windowTexture?.Dispose();
            windowTexture = null;

            base.OnClosed(e);
        }
    }
}
