using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Forms.Interfaces;
using Informer.Online.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Informer.Online.Forms.Controls
{
    public partial class CustomScrollbarWPF : UserControl, ISkinableControl
    {
        /// <summary>
        /// Range starts as 0..100 with a page step of 10 and an arrow step of 1; Maximum is kept no
        /// lower than Minimum.
        /// </summary>
        private double moMinimum, moMaximum = 100, moLargeChange = 10, moSmallChange = 1, moValue;

        /// <summary>
        /// Last thumb length drawn, so the thumb bitmap is rebuilt only when its length changes.
        /// </summary>
        private uint prevThumbLength;
        private Skin skin;
        /// <summary>
        /// Screen Y and Value captured when a thumb drag starts; each move is measured against
        /// these, not against the previous move.
        /// </summary>
        private double mousePosBeginY, valueSizeBegin;
        private bool prevLeftButtonPressed;

        /// <summary>
        /// State for a drag driven through ProcessMouseEvent, where coordinates arrive from outside
        /// rather than through mouse capture.
        /// </summary>
        private bool activateHiddenScroll;
        private int hiddenScrollY;

        /// <summary>
        /// Tolerance for comparing doubles, so tiny differences between this control and the scroll
        /// viewer do not cause endless re-syncing.
        /// </summary>
        private const double Epsilon = 0.001;

        /// <summary>
        /// Re-entrancy guard shared by layout updates and by syncing with the scroll viewer; while
        /// set, Value changes neither push to the viewer nor raise OnScrollChange.
        /// </summary>
        private bool updating;
        /// <summary>
        /// changeCounter counts requested changes and updateCounter the last one applied; when they
        /// are equal there is nothing new to lay out.
        /// </summary>
        private int changeCounter, updateCounter;

        public event Action<double> OnScrollChange;

        private ScrollViewer scrollViewer;

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Minimum Value")]
        public double Minimum
        {
            get { return moMinimum; }
            set
            {
                if (AreDifferent(moMinimum, value))
                {
                    moMinimum = value;
                    // Raising Minimum above Maximum pulls Maximum up with it, so ValueRange never
                    // goes negative.
                    if (moMaximum <= moMinimum)
                    {
                        moMaximum = moMinimum;
                    }

                    UpdateScrollBarElements();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Hide Up/Down if scroll hidden")]
        public bool DynamicButtonsVisibility { get; set; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(Visibility.Visible)]
        [Category("Behavior")]
        [Description("Scrollbar visibility when the value range is zero")]
        public Visibility DynamicVisibility { get; set; }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Maximum Value")]
        public double Maximum
        {
            get { return moMaximum; }
            set
            {
                if (AreDifferent(moMaximum, value))
                {
                    moMaximum = value;
                    // A Maximum below Minimum is clamped to Minimum, which gives a zero range and
                    // no thumb.
                    if (moMaximum <= moMinimum)
                    {
                        moMaximum = moMinimum;
                    }
                    // A Value above the new Maximum is pulled down to it.
                    if (moValue > moMaximum)
                        Value = moMaximum;

                    UpdateScrollBarElements();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("LargeChange")]
        public double LargeChange
        {
            get { return moLargeChange; }
            set
            {
                if (AreDifferent(moLargeChange, value))
                {
                    moLargeChange = value;
                    UpdateScrollBarElements();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("SmallChange")]
        public double SmallChange
        {
            get { return moSmallChange; }
            // Only the arrow and wheel step depends on this, so no relayout is needed.
            set
            {
                moSmallChange = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Value")]
        public double Value
        {
            get
            {
                return moValue;
            }
            set
            {
                // Value is clamped into Minimum..Maximum before comparing, so out-of-range
                // assignments from clicks, wheel or dragging are harmless.
                if (value < moMinimum)
                    value = moMinimum;
                if (value > moMaximum)
                    value = moMaximum;

                if (AreDifferent(moValue, value))
                {
                    moValue = value;

                    this.UpdateScrollBarElements();
                    
                    // Skipped while syncing from the scroll viewer, so a change coming from the
                    // viewer is not written back to it or re-announced.
                    if (!updating)
                    {
                        try
                        {
                            updating = true;
                            if (scrollViewer != null)
                            {
                                // The viewer is moved only when its offset really differs, which
                                // avoids another ScrollChanged round trip.
                                if (AreDifferent(scrollViewer.VerticalOffset, moValue))
                                    scrollViewer.ScrollToVerticalOffset(moValue);
                            }
                            OnScrollChange?.Invoke(moValue);
                        }
                        finally
                        {
                            updating = false;
                        }
                    }
                }
            }
        }

        public double ValueRange
        {
            get
            {
                return (moMaximum - moMinimum);
            }
        }

        public bool IsVisibleScrollBar
        {
            get
            {
                // Reports hidden only when the arrows were hidden because the range became zero
                // and DynamicButtonsVisibility is on.
                if (Top.Visibility == Visibility.Hidden && DynamicButtonsVisibility)
                    return false;
                return true;
            }
        }

        public CustomScrollbarWPF()
        {
            InitializeComponent();
            if (System.ComponentModel.LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Only at runtime we can reset parameters that specify dimensions for design time
                this.baseGrid.ClearValue(Grid.WidthProperty);
                // These fixed sizes from the markup are only for the designer; at runtime the skin
                // and the grid decide them.
                this.Top.ClearValue(Grid.HeightProperty);
                this.Bottom.ClearValue(Grid.HeightProperty);
                this.TopSpace.ClearValue(Grid.HeightProperty);
                this.SliderBg.ClearValue(Grid.HeightProperty);
            }
        }

        private static bool AreDifferent(double a, double b)
        {
            return Math.Abs(a - b) > Epsilon;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScrollBarElements();
        }

        /// <summary>
        /// Pass changed as false to apply a pending change without requesting a new one; it then
        /// runs only if an earlier change is still unapplied.
        /// </summary>
        private void UpdateScrollBarElements(bool changed = true)
        {
            if (changed)
                changeCounter++;
            if (updating || changeCounter == updateCounter)
                return;
            try
            {
                updating = true;
                var height = GetHeightToScroll();

                // Zero means no layout yet; a huge value means the unsigned subtraction in
                // GetHeightToScroll wrapped because the control is shorter than its arrows.
                if (height == 0 || height > 200000)
                    return;

                uint thumbLength = 0;
                uint offset = 0;

                if (ValueRange > 0)
                {
                    // Thumb length is the page's share of the track, e.g. track 200, page 10,
                    // range 90 gives floor(200*10/100) = 20.
                    thumbLength = (uint)Math.Floor(height * LargeChange / (LargeChange + ValueRange));

                    // Never thinner than 19 pixels, matching the slider row's design height, so it
                    // stays grabbable.
                    if (thumbLength < 19)
                        thumbLength = 19;

                    if (thumbLength <= height)
                    {
                        // Offset places the thumb in the free track in proportion to Value, e.g.
                        // free 180, Value 45 of range 90 gives 90.
                        offset = (uint)((height - thumbLength) * (this.moValue - this.moMinimum) / ValueRange);
                    }
                }

                if (thumbLength > 0)
                {
                    this.baseGrid.Visibility = Visibility.Visible;
                    this.SliderBg.Visibility = Visibility.Visible;
                    this.Bottom.Visibility = this.Top.Visibility = Visibility.Visible;
                    this.TopSpace.Visibility = this.BottomSpace.Visibility = Visibility.Visible;
                }

                else
                {
                    // With no range there is no thumb; the whole bar takes DynamicVisibility and
                    // the arrows hide only if DynamicButtonsVisibility is set.
                    this.baseGrid.Visibility = this.DynamicVisibility;
                    this.SliderBg.Visibility = Visibility.Hidden;
                    if (DynamicButtonsVisibility)
                    {
                        this.TopSpace.Visibility = this.BottomSpace.Visibility = Visibility.Hidden;
                        this.Bottom.Visibility = this.Top.Visibility = Visibility.Hidden;
                    }
                }

                // Offset is pulled back until the thumb fits in the track; it stops at zero
                // because the values are unsigned.
                while (offset + thumbLength > height)
                {
                    if (offset <= 0 || thumbLength <= 0)
                        break;
                    offset--;
                }

                if (thumbLength != prevThumbLength)
                {
                    prevThumbLength = thumbLength;
                    RedrawThumb(prevThumbLength);
                }

                // The thumb's position comes from the top gap row's height; the bottom gap row
                // takes the remaining star-sized space.
                this.TopSpace.Height = offset;
                InvalidateArrange();
            }
            catch { }
            finally
            {
                updating = false;
                // Marks all requested changes as applied, even when leaving early or after an
                // exception.
                updateCounter = changeCounter;
            }
        }

        /// <summary>
        /// Draws the thumb into a bitmap of the given height: end caps at both ends, two span
        /// pieces sharing two-fifths of the inner length by their image heights, and the center
        /// filling the rest.
        /// </summary>
        private void RedrawThumb(uint height)
        {
            var width = baseGrid.ActualWidth;
            Func<BitmapSource, double> Left = bmp => 
                Math.Round((width - bmp.PixelWidth) / 2);
            try
            {
                if (skin != null && skin.Config != null && skin.Config.VerticalScrollBar != null && height > 0 && width > 0)
                {
                    ScrollbarSkinConfig sSkin = skin.Config.VerticalScrollBar;
                    var visual = new DrawingVisual();
                    var drawingContext = visual.RenderOpen();

                    var bmpTop = skin.GetWPFImageSource(sSkin.SliderTopImage, "HScrollTTop.png");

                    drawingContext.DrawImage(bmpTop, new Rect(Left(bmpTop), 0, bmpTop.PixelWidth, bmpTop.PixelHeight));

                    var bmpBottom = skin.GetWPFImageSource(sSkin.SliderBottomImage, "HScrollTBottom.png");

                    drawingContext.DrawImage(bmpBottom, new Rect(Left(bmpBottom), height - bmpBottom.PixelHeight, bmpBottom.PixelWidth,
                        bmpBottom.PixelHeight));
                    var spanHeight = (int)height - bmpTop.PixelHeight - bmpBottom.PixelHeight;
                    if (spanHeight > 0)
                    {
                        var bmpSpanTop = skin.GetWPFImageSource(sSkin.SliderTopSpanImage, "HScrollTTopSpan.png");
                        var bmpSpanBottom = skin.GetWPFImageSource(sSkin.SliderBottomSpanImage, "HScrollTBottomSpan.png");

                        // E.g. an inner length of 50 gives a 20-pixel block split between the top
                        // and bottom span images.
                        var centerBlockHeight = (spanHeight * 2d) / 5d;
                        var topHeight = bmpSpanTop?.PixelHeight ?? 0;
                        var bottomHeight = bmpSpanBottom?.PixelHeight ?? 0;

                        // At least 1 so that missing span images do not divide by zero.
                        var sumHeights = Math.Max(topHeight + bottomHeight, 1);

                        var top = Math.Round(centerBlockHeight * topHeight / sumHeights);
                        var bottom = Math.Round(centerBlockHeight * bottomHeight / sumHeights);

                        if (bmpSpanTop != null)
                            drawingContext.DrawImage(bmpSpanTop, new Rect(Left(bmpSpanTop), bmpTop.PixelHeight, bmpSpanTop.PixelWidth, top));
                        if (bmpSpanBottom != null)
                            drawingContext.DrawImage(bmpSpanBottom, new Rect(Left(bmpSpanBottom), height - bmpBottom.PixelHeight - bottom, bmpSpanBottom.PixelWidth, bottom));

                        var middle = spanHeight - top - bottom;
                        var bmpCenter = skin.GetWPFImageSource(sSkin.SliderCenterImage, "HScrollTMiddle.png");
                        if (bmpCenter != null)
                        {
                            drawingContext.DrawImage(bmpCenter, new Rect(Left(bmpCenter), bmpTop.PixelHeight + top, bmpCenter.PixelWidth, middle));
                        }
                    }
                    drawingContext.Close();

                    // Rendered at 96 DPI so one bitmap pixel matches one device-independent unit
                    // of the bar.
                    var renderBitmap = new RenderTargetBitmap((int)width, (int)height, 96d, 96d, PixelFormats.Pbgra32);
                    renderBitmap.Render(visual);

                    SliderImage.Source = renderBitmap;
                }
                else
                    SliderImage.Source = null;
            }
            catch { }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Lays out once the control is initialized, before any size change event arrives.
            UserControl_SizeChanged(sender, null);
        }

        public uint GetHeightToScroll()
        {
            // Track length is the control height minus both arrow rows; the result is unsigned, so
            // a too-short control wraps to a very large number.
            return (uint)(ActualHeight - (uint)Top.Height - (uint)Bottom.Height);
        }

        public void SetSkin(Skin skin)
        {
            this.skin = skin;
            if (skin != null && skin.Config.VerticalScrollBar != null)
            {
                if (skin.Config.VerticalScrollBar.Width > 0)
                {
                    // A skin width of zero or less keeps the current width.
                    baseGrid.Width = skin.Config.VerticalScrollBar.Width;
                }

                var topBgBitmap = skin.GetWPFImageSource(skin.Config.VerticalScrollBar.TopArrowBackgroundImage);
                var bottomBgBitmap = skin.GetWPFImageSource(skin.Config.VerticalScrollBar.BottomArrowBackgroundImage);
                var bgBitmap = skin.GetWPFImageSource(skin.Config.VerticalScrollBar.BackgroundImage);
                var topArrow = skin.GetWPFImageSource(skin.Config.VerticalScrollBar.TopArrowImage);
                var bottomArrow = skin.GetWPFImageSource(skin.Config.VerticalScrollBar.BottomArrowImage);

                Top_Arrow.Source = topArrow;

                this.Top.Background = new ImageBrush(topBgBitmap ?? bgBitmap)
                {
                    Stretch = Stretch.None
                };
                // Arrow row height comes from its background image, falling back to the arrow
                // image, and becomes 0 when neither exists.
                Top.Height = topBgBitmap?.PixelHeight ?? topArrow?.PixelHeight ?? 0;

                Bottom_Arrow.Source = bottomArrow;
                this.Bottom.Background = new ImageBrush(bottomBgBitmap ?? bgBitmap)
                {
                    Stretch = Stretch.None
                };
                Bottom.Height = bottomBgBitmap?.PixelHeight ?? bottomArrow?.PixelHeight ?? 0;

                SliderBg.Background = TopSpace.Background = BottomSpace.Background = new ImageBrush(bgBitmap);
            }
            // Redraws at the current length because the thumb images may have changed with the
            // skin.
            this.RedrawThumb(this.prevThumbLength);
        }

        private void Top_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Value -= moSmallChange;
        }

        private void Bottom_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Value += moSmallChange;
        }

        private void TopSpace_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Value -= moLargeChange;
        }

        private void BottomSpace_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Value += moLargeChange;
        }

        private void Bar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var position = PointToScreen(Mouse.GetPosition(this));
            this.mousePosBeginY = position.Y;
            this.valueSizeBegin = Value;
            // Captures on the slider row so moves and release still arrive after the pointer
            // leaves the thumb.
            Mouse.Capture(this.SliderBg);
        }

        private void Bar_MouseMove(object sender, MouseEventArgs e)
        {
            if (SliderBg.IsMouseCaptured)
            {
                var position = PointToScreen(Mouse.GetPosition(this));
                var height = GetHeightToScroll();
                if (height > (uint)SliderBg.ActualHeight)
                {
                    // Maps pixels to value units over the free track, e.g. range 90 over 180 free
                    // pixels gives 0.5 per pixel.
                    double k = ValueRange / (height - (uint)SliderBg.ActualHeight); // to convert vertical coordinate diff to Value diff

                    var newValue = valueSizeBegin - (this.mousePosBeginY - position.Y) * k;
                    Value = newValue;
                }
            }
        }

        private void Bar_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (SliderBg.IsMouseCaptured)
            {
                // Applies the final position before releasing capture.
                Bar_MouseMove(sender, null);
                Mouse.Capture(null);
            }
        }

        private void Bar_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ProcessMouseWheelEvent(e.Delta);
            e.Handled = true;
        }
        
        public void ProcessMouseWheelEvent(int wheelDelta)
        {
            // One standard wheel notch of 120 moves by SmallChange; a positive delta scrolls up.
            Value -= wheelDelta * moSmallChange / 120;
        }

        public void ProcessMouseEvent(int x, int y, MouseButton button, bool buttonPressed)
        {
            if (button == MouseButton.Left)
            {
                // Reacts only to the press transition, so a held button repeated in later calls
                // does not click again.
                if (buttonPressed && buttonPressed != prevLeftButtonPressed)
                {
                    activateHiddenScroll = false;
                    // Y coordinates are in the control's own space; this is where the bottom arrow
                    // row starts.
                    var height = ActualHeight - Bottom.Height;

                    if (y < Top.Height)
                        Top_MouseDown(Top, new MouseButtonEventArgs(
                            InputManager.Current.PrimaryMouseDevice,
                            0,
                            button));

                    if (y >= height)
                        Bottom_MouseDown(Bottom, new MouseButtonEventArgs(
                            InputManager.Current.PrimaryMouseDevice,
                            0,
                            button));

                    if (y >= Top.Height && y < Top.Height + TopSpace.ActualHeight)
                        TopSpace_MouseDown(Top, new MouseButtonEventArgs(
                            InputManager.Current.PrimaryMouseDevice, 
                            0, 
                            button));

                    if (y >= height - BottomSpace.ActualHeight && y < height)
                        BottomSpace_MouseDown(Bottom, new MouseButtonEventArgs(
                            InputManager.Current.PrimaryMouseDevice, 
                            0, 
                            button));

                    // A press on the thumb starts a drag anchored at this Y and the current Value.
                    if (y >= Top.Height + TopSpace.ActualHeight && y < height - BottomSpace.ActualHeight && !activateHiddenScroll)
                    {
                        activateHiddenScroll = true;
                        hiddenScrollY = y;
                        valueSizeBegin = Value;
                    }
                }

                // Runs on each call while the drag is active, including the release call, so the
                // final position is applied before the drag ends.
                if(activateHiddenScroll && hiddenScrollY != y)
                {
                    var height = GetHeightToScroll();
                    if (height > (uint)SliderBg.ActualHeight)
                    {
                        double k = ValueRange / (height - (uint)SliderBg.ActualHeight); // to convert vertical coordinate diff to Value diff
                        var newValue = valueSizeBegin - (hiddenScrollY - y) * k;
                        Value = newValue;
                    }
                }

                if (!buttonPressed)
                    activateHiddenScroll = false;

                prevLeftButtonPressed = buttonPressed;
            }
        }
        
        [Obsolete]
        public IEnumerable<RECT> GetActiveZones()
        {
            return new RECT[0];
        }

        public ScrollViewer ScrollViewer
        {
            get { return scrollViewer; }
            set
            {
                // Assigning the same viewer again leaves the subscription unchanged and avoids a
                // double handler.
                if (value == scrollViewer)
                    return;

                if (scrollViewer != null)
                    scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                scrollViewer = value;
                if (scrollViewer != null)
                    scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;

                ScrollViewerChanged();
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewerChanged();
        }

        private void ScrollViewerChanged()
        {
            if (scrollViewer != null)
            {
                if (!updating)
                {
                    try
                    {
                        updating = true;
                        this.Minimum = 0;
                        // Value range is the scrollable part of the content, and one page equals
                        // the viewport height.
                        this.Maximum = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
                        this.LargeChange = scrollViewer.ViewportHeight;
                    }
                    finally
                    {
                        updating = false;
                    }
                    // With logical scrolling the viewer's offsets are whole items, so Value is
                    // compared by its whole part, keeping a fractional thumb position from being
                    // reset to the item offset.
                    if (!scrollViewer.CanContentScroll 
                        || AreDifferent(Math.Truncate(Value), scrollViewer.VerticalOffset))
                    {
                        Value = scrollViewer.VerticalOffset;
                    }
                }

                // Passes false because the setters above already requested a relayout that was
                // held back by the guard.
                UpdateScrollBarElements(false);
            }
        }
    }
}
