using Informer.Classes;
using Informer.Common.Classes;
using Informer.Common.Interfaces;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using Informer.Online.Forms.Classes;
using Informer.Online.Forms.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows;


namespace Informer.Online.Forms.Controls
{
    public partial class TableControl : System.Windows.Controls.UserControl, IHostedControl, IUpdateSettingsFromHost, IDrawToOverlay, IOverlayMouseHandler, IOverlayMouseWheelHandler
    {
        /// <summary>
        /// Событие OnPrepareHeader вызывается при подготовке отображения заголовка DataGrid
        /// </summary>
        public event Action<IHostedControl, DataGridColumn, PropertyInfo> OnPrepareHeader;
        /// <summary>
        /// Событие OnCellClicked вызывается при нажатии в оверлее по ячейке таблицы
        /// </summary>
        public event Action<IHostedControl, TableControlEventArg> OnCellClicked;
        /// <summary>
        /// Событие OnCellDoubleClicked вызывается при щелчке дважды в оверлее по ячейке таблицы
        /// </summary>
        public event Action<IHostedControl, TableControlEventArg> OnCellDoubleClicked;
        /// <summary>
        /// Событие OnCellClickedEx вызывается при нажатии в оверлее по ячейке (Item - элемент DataGrid)
        /// </summary>
        public event Action<Object, string> OnCellClickedEx;

		/// <summary>
		/// Событие вызывается для предоставления цвета заднего фона для конкретной ячейки, если цвет не будет предоставлен, то будет использоваться RowBackground для таблицы по умолчанию
		/// </summary>
		public event Func<TableControlEventArg, Brush> OnRequestCellBackground;
		/// <summary>
		/// Событие вызывается для предоставления цвета текста для конкретной ячейки, если цвет не будет предоставлен, то будет использоваться Foreground для таблицы по умолчанию
		/// </summary>
		public event Func<TableControlEventArg, Brush> OnRequestCellForeground;
        /// <summary>
        /// Событие вызывается для возможности скрыть определенный столбец
        /// </summary>
        public event Func<IHostedControl, string, bool> OnRequestColumnHide;
        /// <summary>
		/// Событие вызывается для предоставления шрифта для конкретной ячейки, если шрифт не будет предоставлен, то будет использоваться шрифт, установленный для таблицы по умолчанию
		/// </summary>
		public event Func<TableControlEventArg, FontProperties> OnRequestCellFont;

		/// <summary>
		/// Позиция вертикального скролла
		/// </summary>
		public int ScrollPos { get { return (int)customScrollBar.Value; } set { customScrollBar.Value = value; } }
        /// <summary>
        /// Вызвать событие для настройки цвета ячейки
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="dgc"></param>
        /// <returns></returns>
        internal Brush RaiseSetGridCellBrush(string fieldName, DataGridCell dgc)
		{
			DataGridRow dgv = dgc.GetParent<DataGridRow>();
			// Запрос цвета ячейки
			switch (fieldName)
			{
				// With no handler, or a handler that returns null, the table's default colour is
				// used. Field names other than the two below give null.
				case "Background": return  OnRequestCellBackground?.Invoke(new TableControlEventArg(this) { Column = dgc.Column, ColumnIndex = dgc.Column.DisplayIndex, Row = dgv, RowIndex = dgv.GetIndex(), Cell = dgc, Table = dgTable, Process = process }) ?? dgTable.RowBackground;
				case "Foreground": return OnRequestCellForeground?.Invoke(new TableControlEventArg(this) { Column = dgc.Column, ColumnIndex = dgc.Column.DisplayIndex, Row = dgv, RowIndex = dgv.GetIndex(), Cell = dgc, Table = dgTable, Process = process }) ?? dgTable.Foreground;
			}
			return null;
		}

        /// <summary>
		/// Вызвать событие для настройки шрифта ячейки
		/// </summary>
		/// <param name="dgc"></param>
		/// <returns></returns>
		internal FontProperties RaiseSetGridCellFont(DataGridCell dgc)
		{
			DataGridRow dgv = dgc.GetParent<DataGridRow>();
			// Запрос параметров шрифта
			return OnRequestCellFont?.Invoke(new TableControlEventArg(this) { Column = dgc.Column, ColumnIndex = dgc.Column.DisplayIndex, Row = dgv, RowIndex = dgv.GetIndex(), Cell = dgc, Table = dgTable, Process = process }) ?? new FontProperties(dgTable);
		}

		private readonly Stack<StackItem> stack = new Stack<StackItem>();
		public struct StackItem
		{
			public string Caption;
			public IEnumerable DataSource;
			public double ScrollPos;
        }

		private string _caption = "Table view";
		public TableControl(GameProcessInfo _process)
		{
			InitializeComponent();
			process = _process;

			dgTable.AutoGeneratedColumns += DgTable_AutoGeneratedColumns;
			dgTable.AutoGeneratingColumn += DgTable_AutoGeneratingColumn;

			customScrollBar.OnScrollChange += CustomScrollBar_OnScrollChange;
			skin = new Skin(process);

			// This runs at Loaded priority because the DataGrid's ScrollViewer comes from its
			// template and only exists after the template has been applied.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(ConnectToScrollViewer));
		}

		private void DgTable_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			// When no handler is attached, or the handler gives no value, the column is kept.
			// Otherwise true hides it.
			bool? res = OnRequestColumnHide?.Invoke(this, e.PropertyName);
			if (res.HasValue)
				e.Cancel = res.Value;
		}

        #region API
        public void AddControl(bool onTop, Control control)
		{
			if (onTop)
				pnlTop.Children.Add(control);
			else
				pnlBottom.Children.Add(control);
		}
		public void AddButton(bool onTop, string text, string tag, int width, Action<TableControl, object> actionClick)
		{
			Button b = new Button() { Content = text, Tag = tag, Width = width, MinHeight = 20, Margin = new Thickness(1) };
			b.Click += (s, e) => { actionClick?.Invoke(this, tag); };
			b.Foreground = Brushes.White;
			b.Background = new SolidColorBrush(Color.FromArgb(90, 0, 0, 0));
			AddControl(onTop, b);
		}
		public ComboBox AddCombobox(bool onTop, string text, string tag, List<object> items, int width, Action<TableControl, object, object> selectionChanged, int defaultSelectedIndex = 0)
		{
			Label l = new Label() { MinWidth = text.Length * 3, VerticalContentAlignment = VerticalAlignment.Center, Height = 22, Margin = new Thickness(1, -1, 1, 0), FontSize = 10, Content = text, Tag = tag };
			ComboBox cbb = new ComboBox() { Tag = tag, Width = width, Height = 20, Margin = new Thickness(1), FontSize = 10, ItemsSource = items };
			cbb.SelectionChanged += (object sender, SelectionChangedEventArgs e) => {
				// A cleared or invalid selection is reported as null instead of skipping the
				// callback, so callers always hear about the change.
				if (cbb.SelectedIndex >= 0 && cbb.ItemsSource != null && cbb.SelectedItem != null)
					selectionChanged?.Invoke(this, tag, cbb.SelectedItem);
				else
					selectionChanged?.Invoke(this, tag, null);
				// ParentForm can still be null while the control is being built; then no redraw is
				// asked for.
				if (ParentForm != null)
					ParentForm.RequereRefreshDrawOverlay = true;
			};
			// Setting the index raises SelectionChanged, so the callback runs once during
			// creation, before the label and combo box are added.
			cbb.SelectedIndex = defaultSelectedIndex;
			l.Foreground = cbb.Foreground = Brushes.White;
            l.Background = cbb.Background = new SolidColorBrush(Color.FromArgb(90, 0, 0, 0));
            AddControl(onTop, l);
			AddControl(onTop, cbb);
			return cbb;
		}

		public void ShowByTag(bool onTop, string tag, bool show)
		{
			foreach (var ch in onTop ? pnlTop.Children : pnlBottom.Children)
			{
				// Only string tags that match exactly are changed. Elements without a tag are
				// never touched.
				if (ch is FrameworkElement e && e.Tag != null && e.Tag is string str && str == tag)
					e.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		public void ShowAndHide(bool onTop, string tagsToShow, string tagsToHide)
		{
			// The tag lists are comma-separated and each entry is trimmed. A tag that appears in
			// both lists ends up hidden, because hiding runs second.
			foreach (var it in tagsToShow.Split(',').Select(p => p.Trim()))
				ShowByTag(onTop, it, true);
			foreach (var it in tagsToHide.Split(',').Select(p => p.Trim()))
				ShowByTag(onTop, it, false);
		}
		public T FindElement<T>(bool onTop, string tag, Type elementType) where T : FrameworkElement
		{
			foreach (var ch in onTop ? pnlTop.Children : pnlBottom.Children)
			{
				if (ch is FrameworkElement e && e.Tag != null && e.Tag is string && (string)e.Tag == tag && e is T t)
					return t;
			}
			return null;
		}
        #endregion API

        private void Btn_Click(object sender, RoutedEventArgs e)
		{
		}
		private void CustomScrollBar_OnScrollChange(double pos)
		{
			ParentForm.RequereRefreshDrawOverlay = true;
		}
		private void DgTable_AutoGeneratedColumns(object sender, EventArgs e)
		{
            // The record type is the element type of an array, else the first generic argument of
            // the ItemsSource type. A source with neither keeps the generated headers.
            Type sourceType = dgTable.ItemsSource.GetType();
            Type recordType = sourceType.GetElementType() ?? sourceType.GetGenericArguments().FirstOrDefault();
            if (recordType == null)
                return;
            foreach (PropertyInfo prop in recordType.GetProperties())
            {
                // Columns cancelled through OnRequestColumnHide have no match here, so no header
                // is set and OnPrepareHeader is not raised for them.
                if (dgTable.Columns.Where(p => p.SortMemberPath == prop.Name).Any())
                {
                    // Single assumes exactly one column is bound to each property name.
                    var column = dgTable.Columns.Where(p => p.SortMemberPath == prop.Name).Single();
                    string fieldName = prop.GetAttributeDisplayName();
                    column.Header = fieldName;
					// Generate event with details
					OnPrepareHeader?.Invoke(this, column, prop);
                }
            }
        }

		private IHostWindow parentForm;
		/// <summary>
		/// Родительская оконная форма
		/// </summary>
		private IHostWindow ParentForm
		{
			get
			{
				// The search runs once and caches the first ancestor that is an IHostWindow or a
				// Window. If neither is found, or the Window is no IHostWindow, the field stays
				// null, and the search repeats on the next call.
				if (this.parentForm == null)
				{
					object parent = Parent ?? this.VisualParent;
					while (parent != null && !(parent is IHostWindow) && !(parent is System.Windows.Window))
					{
						if (parent is FrameworkElement)
							parent = ((FrameworkElement)parent).Parent ?? ((FrameworkElement)parent).TemplatedParent;
						else
							parent = ((Control)parent).Parent;
					}
					parentForm = parent as IHostWindow;
				}
				return parentForm;
			}
		}

		#region IHostedControl
		/// <summary>
		/// Settings are pushed to the host only after it has been resolved. Before that, the new
		/// caption is just stored.
		/// </summary>
		public string Caption { get => _caption ; set { _caption = value; if (parentForm != null) parentForm.UpdateSettings(); } }
		public bool HideCloseButton { get { return false; } }
		public bool BottomAligned => false;
		public bool IsDrawInParentControl { get { return true; } }

		public void ClearStack()
		{
			stack.Clear();
		}
		public void Push()
		{
			// Each entry records the caption, the source and the scroll offset, so Pop can return
			// to the earlier view exactly.
			stack.Push(new StackItem() { Caption = Caption, DataSource = DataSource, ScrollPos = customScrollBar.Value });
		}
		public void Pop()
		{
			// Calling Pop on an empty stack does nothing.
			if (stack.Count > 0)
			{
				var si = stack.Pop();
				Caption = si.Caption;
				DataSource = si.DataSource;
				// The saved offset is restored at Render priority, after the new DataSource has
				// been laid out. Setting it at once could be clamped against the old extent.
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => {
					customScrollBar.Value = si.ScrollPos;
				}));
			}
		}
		#endregion IHostedControl

		#region IDrawToOverlay
		public bool IsDrawParentWindowSkin { get { return true; } }

		public static TableControl Create(string name, GameProcessInfo process)
		{
			// The window name is tied to the process, and ClosePrev closes an earlier window of
			// the same name before this one is shown.
			string windowName = HostWindowsController.LinkedToProcessWindowName(name, process);
			var c = new TableControl(process);
			IHostWindow f = WPFHostWindow.Show(windowName, c, new HostShowParameters() { MinimumHeight = 200, MinimumWidth = 400, ClosePrev = true,
				BindPositionToParent = true, IndependentWindow = true }, process);
			f.SendToHostedControl(process);
			f.TopMost = true;
			f.SetRelativePositionWindow(process);
			// Only hosts that implement IOverlayWindow are registered with the process overlay,
			// and only when that overlay exists.
			if (f is IOverlayWindow ow)
				process.Overlay?.AddWindow(ow);
			return c;
		}
		public static bool Table_OnRequestColumnHide_ByAttribute<T>(IHostedControl ctl, string columnName)
		{
			// GetProperty returns null for a name that T does not declare as a public property.
			PropertyInfo propertyInfo = typeof(T).GetProperty(columnName);
			// Проверка, чтобы пропустить поля, помеченные как ViewSkipField
			return propertyInfo.GetAttributeViewSkipField();
		}
		public static bool Table_OnRequestColumnHide_ByAttributeAuto(IHostedControl ctl, string columnName)
		{
			// The record type is taken the same way as in DgTable_AutoGeneratedColumns. This works
			// only when the control is a TableControl.
			Type sourceType = (ctl as TableControl).dgTable.ItemsSource.GetType();
			Type recordType = sourceType.GetElementType() ?? sourceType.GetGenericArguments().FirstOrDefault();
			// Проверка, чтобы пропустить поля, помеченные как ViewSkipField
			return recordType != null && recordType.GetProperty(columnName).GetAttributeViewSkipField();
		}

		/// <summary>
		/// Renders the control into the texture beside the host's decoration. False while the
		/// control has no size yet.
		/// </summary>
		public bool DrawToTexture(OverlayTexture texture)
		{
			var bitmap = this.RenderToBitmap();
			if (bitmap == null)
				return false;
			int x = ParentForm.DecorWidth, y = ParentForm.DecorHeight;
			texture.UpdateTextureSurface(surface => CopyRows(bitmap, (row, pixels) => surface.WritePixels(x, y + row, pixels, pixels.Length)));
			return true;
		}

		/// <summary>
		/// Renders the control into a raw BGRA overlay picture (overlayWidth pixels a row) at the
		/// host's place; what falls outside the picture is left out.
		/// </summary>
		public bool DrawToOverlay(System.IO.Stream overlayData, int overlayWidth, int overlayHeight)
		{
			var bitmap = this.RenderToBitmap();
			var place = ParentForm.GetRect();
			int x = place.X + ParentForm.DecorWidth, y = place.Y + ParentForm.DecorHeight;
			int byteCount = Math.Min(bitmap?.PixelWidth ?? 0, overlayWidth - x) * 4;
			if (byteCount <= 0 || x < 0 || y < 0)
				return false;
			CopyRows(bitmap, (row, pixels) =>
			{
				if (y + row < overlayHeight)
				{
					overlayData.Seek(((long)(y + row) * overlayWidth + x) * 4, System.IO.SeekOrigin.Begin);
					overlayData.Write(pixels, 0, byteCount);
				}
			});
			return true;
		}

		private static void CopyRows(BitmapSource bitmap, Action<int, byte[]> writeRow)
		{
			var pixels = new byte[bitmap.PixelWidth * 4];
			for (int row = 0; row < bitmap.PixelHeight; row++)
			{
				bitmap.CopyPixels(new Int32Rect(0, row, bitmap.PixelWidth, 1), pixels, pixels.Length, 0);
				writeRow(row, pixels);
			}
		}

		#endregion IDrawToOverlay
		public IEnumerable<SimpleRect> GetLocalActiveZones(int dx, int dy)
		{
			// A window hidden on Direct3D reports no active zones at all, so it takes no overlay
			// clicks.
			if (ParentForm != null && ParentForm.Parameters.HideOnDirect3D)
				yield break;

			// Устанавливаем актиную зону
			foreach (var surface in BasicWindowFunctions.GetRectsForControl(this, dx, dy))
				yield return surface;

			// scrollBar
			if (customScrollBar.IsVisibleScrollBar)
				yield return this.GetActiveZoneForChildElement(customScrollBar, dx, dy);

			if (dgTable.Items != null)
			{
				if (sv == null)
					sv = dgTable.FindChild<ScrollViewer>();
				if (sv != null && dgTable.ActualHeight > 0)
				{
					int firstItem = (int)sv.VerticalOffset;
					// Rows are counted from the scroll viewer, so VerticalOffset and
					// ViewportHeight are taken as row indices (item-based scrolling). With offset
					// 12.6 and viewport 9.4, rows 12 to 21 are scanned, and the upper bound is
					// clamped to Items.Count.
					int lastItem = Math.Min((int)(sv.VerticalOffset + sv.ViewportHeight), dgTable.Items.Count);
					for (int i = firstItem; i < lastItem; i++)
					{
						// ContainerFromIndex gives null for rows that have no generated container,
						// and the loop stops at the first such row.
						var row = dgTable.ItemContainerGenerator.ContainerFromIndex(i);
                        if (row is DataGridRow dgv)
                        {
                            var rect = this.GetActiveZoneForChildElement(dgv, dx, dy);

							// Добавляем по отдельной записи для каждой ячейки сетки
							double shift = 0;
							foreach (var col in dgTable.Columns)
							{
								// Each cell zone is clipped to the viewer width. With shift 180, a
								// 100-wide column and a 250-wide viewer, the zone width is 70. The
								// Tag carries the cell so OnClick and OnDoubleClick can tell which
								// cell was hit.
								var item = new SimpleRect() { X = (int)(rect.X + shift), Y = rect.Y, W = (int)(Math.Min(shift + col.ActualWidth, sv.ActualWidth) - shift), H = rect.H,
									Tag = new TableControlEventArg(this) { Table = dgTable, Process = process, Row = dgv, RowIndex = i, Column = col, ColumnIndex = col.DisplayIndex } };
								yield return item;
								// The shift adds the column width truncated to whole pixels, so
								// the X of later cells can drift left of the true column edge when
								// widths are fractional.
								shift += (int)col.ActualWidth;
								if (shift >= sv.ActualWidth) // выйти, если вышли за пределы окна scrollViewer
									break;
							}
						}
                        else
                        {
                            break;
                        }
                    }
				}
			}
			else
				yield return new SimpleRect(dx, dy, (int)ActualWidth, (int)ActualHeight) { Tag = 0 };
			yield break;
		}
		public void OnClick(IOverlayManager overlay, object tag, MouseButton button)
		{
            TableControlEventArg ea = tag as TableControlEventArg;
			OnCellClicked?.Invoke(this, ea);
			if (ea != null)
				OnCellClickedEx?.Invoke(ea.Row.Item, ea.Column.SortMemberPath);
		}
		public void OnClosing()
		{ }
		public void OnDoubleClick(IOverlayManager overlay, object tag, MouseButton button)
		{
			if (tag is TableControlEventArg)
				OnCellDoubleClicked?.Invoke(this, tag as TableControlEventArg);
		}
		public void OnLoading()
		{
			ReloadSkin();
		}

		private void ConnectToScrollViewer()
		{
            if (sv == null)
            {
				sv = dgTable.FindChild<ScrollViewer>();
				if (sv != null)
				{
					customScrollBar.ScrollViewer = sv;
					// Every scroll, whether it comes from the wheel, the bar or the code, asks the
					// host to redraw the overlay.
					sv.ScrollChanged += Sv_ScrollChanged;
				}
            }
        }

        private void Sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
			ParentForm.RequereRefreshDrawOverlay = true;
        }

        public void OnMouseDown(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
		{
			// A press on the scrollbar zone starts a drag. OnMouseMove and OnMouseUp keep sending
			// events to the bar while the flag is set, even when the pointer leaves its zone.
			if (tag == customScrollBar)
			{
				// Overlay coordinates are relative to this control and have to be moved into the
				// scrollbar's own space before the bar can use them.
				Point sbPoint = this.TransformToDescendant(customScrollBar).Transform(new Point(x, y));
				customScrollBar.ProcessMouseEvent((int)sbPoint.X, (int)sbPoint.Y, button.Convert(), true);
				buttonIsDownOnScrollbar = true;
				buttonDown = button;
			}
		}
		public void OnMouseEnter(IOverlayManager overlay, object tag)
		{
		}
		public void OnMouseLeave(IOverlayManager overlay, object tag)
		{
		}


		DispatcherTimer animationTimer;
		DateTimeOffset animateUntil;

		[Obsolete]
		void StartOrResumeAnimation()
		{
			if (animationTimer == null)
			{
				animationTimer = new DispatcherTimer();
				animationTimer.Interval = TimeSpan.FromMilliseconds(100);
				animationTimer.Tick += (a, b) =>
				{
					// The timer ticks every 100 ms, requesting redraws until two seconds pass
					// after the last start, and it skips redraws while the host is hidden on
					// Direct3D.
					if (parentForm != null && !parentForm.Parameters.HideOnDirect3D)
						parentForm.RequereRefreshDrawOverlay = true;
					if (DateTimeOffset.Now > animateUntil)
						animationTimer.Stop();
				};
			}

			animateUntil = DateTimeOffset.Now.AddSeconds(2.0);
			if (!animationTimer.IsEnabled)
				animationTimer.Start();
		}

		public void OnMouseMove(IOverlayManager overlay, object tag, int x, int y)
		{
			if (tag == customScrollBar || buttonIsDownOnScrollbar)
			{
				Point sbPoint = this.TransformToDescendant(customScrollBar).Transform(new Point(x, y));
				customScrollBar.ProcessMouseEvent((int)sbPoint.X, (int)sbPoint.Y, this.buttonDown.Convert(), this.buttonIsDownOnScrollbar);
			}
		}
		public void OnMouseUp(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
		{
			if (tag == customScrollBar || buttonIsDownOnScrollbar)
			{
				Point sbPoint = this.TransformToDescendant(customScrollBar).Transform(new Point(x, y));
				customScrollBar.ProcessMouseEvent((int)sbPoint.X, (int)sbPoint.Y, button.Convert(), false);
				// The drag ends only here. If a release never arrives, the bar keeps seeing the
				// button as pressed.
				buttonIsDownOnScrollbar = false;
			}
		}
		public void OnMouseWheel(IOverlayManager overlay, object tag, int x, int y, int wheelDelta)
		{
			customScrollBar.ProcessMouseWheelEvent(wheelDelta);
		}

		public void SetParentForm(IHostWindow hostWindow)
		{
			this.parentForm = hostWindow;
		}
		public void UpdateInformation(object obj)
		{
		}
		public void UpdateSettings()
		{
			ReloadSkin();
		}

		private GameProcessInfo process;
		private Skin skin;
		private ScrollViewer sv;
		private bool buttonIsDownOnScrollbar = false;
        private MouseButton buttonDown = MouseButton.Left;

		public IEnumerable DataSource
		{
			get => dgTable.ItemsSource;
			set
			{
				dgTable.ItemsSource = value;
				// UpdateLayout forces the new source to generate its rows now, so the active zones
				// read right after this already see them.
				dgTable.InvalidateVisual();
				this.UpdateLayout();
				// The overlay window's contents are invalidated after layout, once the new rows
				// have containers.
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => {
					if (parentForm is IOverlayWindow ow)
						ow.InvalidateContents();
				}));
			}
		}

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private int FirstVisibleIRow()
        {
            int icount = dgTable.Items.Count;
            for (int ii = 0; ii < icount; ii++)
            {
                var row = dgTable.ItemContainerGenerator.ContainerFromIndex(ii);
                if (row != null)
                    return ii;
            }
            return 0;
        }
        private void ReloadSkin()
		{
			// The skin is rebuilt only when the current skin name differs from the loaded one.
			if (skin.Name != skin.CurrentSkin) skin = new Skin(process);
			customScrollBar.SetSkin(skin);
		}
    }
}

namespace Informer.Online.Forms.Classes
{
	#region ActiveZoneVisualizer
	public class ActiveZoneVisualizer
	{
		private struct Workload { public IEnumerable<SimpleRect> zones; public Brush brush; }

		private readonly List<Workload> m_drawList = new List<Workload>();
		private OverlayTexture m_texture;

		public void Clear()
		{
			m_drawList.Clear();
		}
		public void AddToDrawList(IEnumerable<SimpleRect> zones, Brush brush)
		{
			m_drawList.Add(new Workload { zones = zones, brush = brush });
		}

		public void Draw(IOverlayManager overlay)
		{
			// The texture is created once and reused. Only its size follows the client area.
			if (m_texture == null)
				m_texture = overlay.RenderQueue.TextureManager.CreateTexture();

			m_texture.Width = overlay.ClientAreaWidth;
			m_texture.Height = overlay.ClientAreaHeight;

			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext context = visual.RenderOpen())
			{
				foreach (Workload workload in m_drawList)
				{
					// Each zone list is reversed before drawing, so the first zone is drawn last
					// and ends up on top.
					var rects = workload.zones.ToList();
					rects.Reverse();
					foreach (SimpleRect rect in rects)
					{
						context.DrawRectangle(null, new Pen(workload.brush, 1), new Rect(rect.X, rect.Y, rect.W, rect.H));
					}
				}
			}

			// The bitmap matches the overlay client area at 96 DPI, so one unit of a zone maps to
			// one pixel.
			RenderTargetBitmap bitmap = new RenderTargetBitmap(m_texture.Width, m_texture.Height, 96, 96, PixelFormats.Pbgra32);
			bitmap.Render(visual);
			m_texture.CopyFromBitmapSource(bitmap);

			overlay.RenderQueue.AddCommand(new DrawSpriteCommand
			{
				Position = new System.Drawing.PointF(0, 0),
				Texture = m_texture
			});
		}
		public void Draw(IOverlayManager overlay, IEnumerable<SimpleRect> zones)
		{
			Clear();
			AddToDrawList(zones, Brushes.Aqua);
			Draw(overlay);
		}
	}
	#endregion ActiveZoneVisualizer
}
