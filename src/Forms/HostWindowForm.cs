using Informer.Classes;
using Informer.Common.Classes;
using Informer.Common.Interfaces;
using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Forms.Classes;
using Informer.Online.Forms.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Informer.Online.Forms
{
	public partial class HostWindowForm : Form, IHostWindow
	{
		private struct UpdateSettingScheduleItem
		{
			public string Name { get; set; }
			public DateTime Time { get; set; }
			public object Data { get; set; }
		}

		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TOOLWINDOW = 0x80;

		private static List<UpdateSettingScheduleItem> updates = new List<UpdateSettingScheduleItem>();

		private bool mouseDownForMove = false;
		private int mouseX;
		private int mouseY;

		private bool mouseDownForSize = false;
		private int mouseSizeBeginX;
		private int mouseSizeBeginY;
		private int formSizeBeginW;
		private int formSizeBeginH;

		protected string winName;

		private HostShowParameters parameters;

		private bool bRequereToRefreshCanvas = false;

		public bool InitComplete { get; private set; } = false;
		private bool bMovable = true;
		private bool leftHeader = false;

		protected Skin skin;
		protected Control ctl;

		private bool bAlwaysHide = false;
		private bool prevShowCaptionValue;

		private bool hiddenWindowMove = false;
		private bool hiddenWindowSize = false;
		private MouseButtonState prevLeftButtonPressed = MouseButtonState.NONE;
		private int prevX;
		private int prevY;

		private bool captureMouseByControl = false;
		private RECT workingRect = new RECT();
		private RECT windowMustVisibleRect = new RECT();

		string suffix;

		protected HostWindowForm()
		{
			parameters = new HostShowParameters();
			screenToClientDifference = new POINT(0, 0);
		}

		public HostWindowForm(string winName, Control ctl, HostShowParameters paramaters)
		{
			InitComplete = false;

			this.winName = winName;
			this.parameters = paramaters;

			InitializeComponent();

			suffix = "";

			if (ctl is IConfigSuffix ctlC)
			{
				suffix = ctlC.ConfigSuffix;
			}

			
			this.ctl = ctl;

			// Settings live under "Online." + winName + suffix. The control's ConfigSuffix lets
			// one window name keep separate settings. A stored width at or below the minimum is
			// replaced by the minimum.
			int setWidth = Helper.asInt(Globals.Config.Get("W", "Online." + winName + suffix));
			if (setWidth <= parameters.MinimumWidth) { setWidth = parameters.MinimumWidth; }

			this.Width = setWidth;

			int setHeight = Helper.asInt(Globals.Config.Get("H", "Online." + winName + suffix));

			if (setHeight < parameters.MinimumHeight) { setHeight = parameters.MinimumHeight; }

			this.Height = setHeight;

			CheckAndSetPosition(true);

			if (ctl != null)
			{
				this.ctl = ctl;
				ctl.Parent = pnlHost;
				ctl.Dock = DockStyle.Fill;
				
				ResizeCtl();

				if (ctl is IHostedControl hostedControl)
				{
					

					lblCaptions.Text = hostedControl.Caption;
					hostedControl.SetParentForm(this);
					btnClose.Visible = !hostedControl.HideCloseButton;

					hostedControl.OnLoading();
				}

				if (ctl is IFixedSizeControl fixedSizeCtl)
				{
					changeSizePanel.Visible = false;
					// A fixed-size control dictates the window size: the current decoration plus
					// the control's fixed size.
					int hostBorderWidth = Width - pnlHost.ClientSize.Width;
					int hostBorderHeight = Height - pnlHost.ClientSize.Height;
					base.Size = new System.Drawing.Size(hostBorderWidth + fixedSizeCtl.FixedWidth, hostBorderHeight + fixedSizeCtl.FixedHeight);
				}
				else
				{
					changeSizePanel.Paint += SkinPaintEvent;
				}

				ResizeCtl();
			}

			btnClose.Paint += SkinPaintEvent;

			LoadSkin();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
		}

		public string HostName
		{
			get
			{
				return winName;
			}
		}

		public override string Text
		{
			get
			{
				if (lblCaptions != null)
				{
					return lblCaptions.Text;
				}
				else
				{
					return "";
				}
			}
			set
			{
				lblCaptions.Text = value;
			}
		}

		public bool LeftHeader
		{
			get
			{
				return leftHeader;
			}
			set
			{
				leftHeader = value;
				if (leftHeader)
				{
					pnlTools.Dock = DockStyle.Left;
					pnlTools.Width = 12;
				}
				else
				{
					pnlTools.Dock = DockStyle.Top;
					pnlTools.Height = 22;
				}

				ResizeCtl();
				LoadSkin();
			}
		}

		/// <summary>
		/// While bAlwaysHide is set, the window cannot be made visible through this property.
		/// </summary>
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value && !bAlwaysHide;
			}
		}

		public bool ShowCaption
		{
			get
			{
				if (parameters.HideAllElements || parameters.HideOnDirect3D || parameters.VisibleAsNormal)
				{
					if (Visible || !bAlwaysHide)
					{
						return pnlTools.Visible;
					}
				}

				return prevShowCaptionValue;
			}
			set
			{
				prevShowCaptionValue = value;

				// The texture is cleared so the next overlay draw does not keep a stale caption.
				if (windowTexture != null)
				{
					windowTexture.UpdateTextureSurface(surface =>
					{
						surface.Clear();
					});
				}

				if (parameters.VisibleAsNormal)
				{
					pnlTools.Visible = value;

					// Hiding the caption gives the form the transparency key colour, so its
					// background is not drawn.
					if (!value)
					{
						BackColor = this.TransparencyKey;
					}
					else
					{
						BackColor = System.Drawing.Color.Black;
					}
				}
			}
		}

		public bool Movable
		{
			get
			{
				return pnlTools.Visible && bMovable;
			}
			set
			{
				bMovable = value;
			}
		}

		public bool Sizeble
		{
			get
			{
				return changeSizePanel.Visible;
			}
			set
			{
				changeSizePanel.Visible = value;
			}
		}

		public bool IsClientSupportDrawToOverlay
		{
			get
			{
				return ctl is IDrawToOverlay;
			}
		}

		private void LoadSkin()
		{
			if (skin == null)
			{
				return;
			}
			// если скин загружен не из текущего пакета - загрузить из текущего пакета
			if (skin.Name != skin.CurrentSkin)
			{
				skin = new Skin(skin.ProcessInfo);
				LoadSkin();
			}
			
			skin.ClearSkins();
			skin.Add(new SkinElement { Control = changeSizePanel, Image = skin.LoadImage("sizeCorner.png") });

			if (leftHeader)
			{
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("LeftCaptionBg.png"), ElementUsing = Enums.SkinElementUsing.VerticalFill });
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("LeftCaptionBgTop.png"), ElementUsing = Enums.SkinElementUsing.Top });
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("LeftCaptionBgBottom.png"), ElementUsing = Enums.SkinElementUsing.Bottom });
			}
			else
			{
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("CaptionBg.png"), ElementUsing = Enums.SkinElementUsing.HorizontalFill });
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("CaptionBgLeft.png"), ElementUsing = Enums.SkinElementUsing.Left });
				skin.Add(new SkinElement { Control = pnlTools, Image = skin.LoadImage("CaptionBgRight.png"), ElementUsing = Enums.SkinElementUsing.Right });
			}

			skin.Add(new SkinElement { Control = btnClose, Image = skin.LoadImage("CloseButton.png"), ElementUsing = Enums.SkinElementUsing.Center });
		}

		private void SkinPaintEvent(object sender, PaintEventArgs e)
		{
#pragma warning disable CS0612 // the WinForms host still paints through the skin
			skin?.PaintSkin(sender, e);
#pragma warning restore CS0612
		}

		[Obsolete("Замена на HostWindowsController.SearchWindow")]
		public static IHostWindow SearchWindow(string winName)
		{
			return HostWindowsController.SearchWindow(winName);
		}

		protected virtual HostWindowForm CreateNew(string _winName, Control ctl, HostShowParameters parameters)
		{
			return new HostWindowForm(_winName, ctl, parameters);
		}

		/// <summary>
		/// Windows are unique by name. An existing one is reused unless ClosePrev asks for a fresh
		/// instance.
		/// </summary>
		public static IHostWindow Show(string winName, Control ctl, HostShowParameters parameters)
		{
			IHostWindow overlayForm = HostWindowsController.SearchWindow(winName);

			// если до этого не было такого окна или мы должны принудительно закрыть предыдущее и создать новое
			if (overlayForm == null || parameters.ClosePrev)
			{
				// закрываем предыдущее и удаляем из контроллера
				if (overlayForm != null)
				{
					HostWindowsController.RemoveAndCloseWindow(winName);
				}

				// This instance exists only to call CreateNew and is closed right after.
				var h = new HostWindowForm();
				overlayForm = h.CreateNew(winName, ctl, parameters);

				if (parameters.VisibleAsNormal)
				{
					overlayForm.Show();
				}
				else
				{
					// Overlay windows are never shown; they are only flagged so the next overlay
					// pass draws them.
					overlayForm.RequereRefreshDrawOverlay = true;
				}

				h.Close();

				// добавляем его в контроллер
				HostWindowsController.AddWindow(winName, overlayForm);
			}

			// если форма показывается как нормальное окно (например, редактор схем) - сделать форму активной
			if (overlayForm.Parameters.VisibleAsNormal)
			{
				overlayForm.Activate();
			}

			return overlayForm;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
			Dispose();
			GC.Collect();
		}

		private void pnlTools_MouseUp(object sender, MouseEventArgs e)
		{
			if (mouseDownForMove == true)
			{
				mouseDownForMove = false;

				// Применяем значение X и Y, только в тот момент, когда кнопка мыши была отпущена
				CheckAndSetPosition(false, true);
			}
		}

		private void pnlTools_MouseDown(object sender, MouseEventArgs e)
		{
			if (bMovable)
			{
				mouseDownForMove = true;
				// Stores the offset from the cursor to the window corner so the window does not
				// jump to the cursor while dragging.
				mouseX = Left - Control.MousePosition.X;
				mouseY = this.Top - Control.MousePosition.Y;
			}
		}

		private void pnlTools_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDownForMove == true)
			{
				System.Drawing.Point mousePosition = Control.MousePosition;
				int newX = mousePosition.X + mouseX;
				int newY = mousePosition.Y + mouseY;

				// Positions of 1 or 2 px snap to 0. Zero and negative positions are left as they
				// are.
				const int magnetWidth = 3;

				if (newX < magnetWidth && newX > 0)
				{
					newX = 0;
				}

				if (newY < magnetWidth && newY > 0)
				{
					newY = 0;
				}

				Left = newX;
				Top = newY;

				// The position is clamped on every move but saved only on release.
				CheckAndSetPosition();

				ResizeCtl();
			}
		}

		/// <summary>
		/// Pumps messages five times with 20 ms pauses, about 100 ms in all.
		/// </summary>
		public void ProcessEvents()
		{
			for (int i = 0; i < 5; ++i)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static void RegisterUpdate(string winName, DateTime dateTime)
		{
			updates.Add(new UpdateSettingScheduleItem { Name = winName, Time = dateTime });
		}

		public static void RegisterUpdate(string winName, DateTime dateTime, object uData)
		{
			updates.Add(new UpdateSettingScheduleItem { Name = winName, Time = dateTime, Data = uData });
		}

		public static void ProcessUpdates()
		{
			// The due items are copied first so they can be removed while looping. Each item runs
			// once, and the list is shared by all windows.
			foreach (UpdateSettingScheduleItem item in updates.Where(p => p.Time <= DateTime.Now).ToList())
			{
				updates.Remove(item);
				IHostWindow h = HostWindowsController.SearchWindow(item.Name);
				if (h != null)
				{
					if (item.Data != null)
					{
						h.SendToHostedControl(item.Data);
					}
					h.UpdateSettings();
				}
			}
		}

		private void changeSizePanel_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDownForSize = true;
			mouseSizeBeginX = Control.MousePosition.X;
			mouseSizeBeginY = Control.MousePosition.Y;
			formSizeBeginW = Width;
			formSizeBeginH = Height;
		}

		private void changeSizePanel_MouseMove(object sender, MouseEventArgs e)
		{

			if (mouseDownForSize == true)
			{
				// New size = starting size + cursor travel. Example: start width 200, pressed at x
				// 500, cursor now at 450, giving 150. Sizes below 32 are raised to 32, matching
				// pnlHost's minimum size.
				int newW = formSizeBeginW - mouseSizeBeginX + Control.MousePosition.X;

				if (newW < 32)
				{
					newW = 32;
				}

				int newH = formSizeBeginH - mouseSizeBeginY + Control.MousePosition.Y;

				if (newH < 32)
				{
					newH = 32;
				}

				this.Width = newW;
				this.Height = newH;

				bRequereToRefreshCanvas = true;
			}
		}

		private void changeSizePanel_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDownForSize = false;
		}

		/// <summary>
		/// Setting base.Size inside the handler raises Resize again; this flag makes that nested
		/// call return at once.
		/// </summary>
		bool ResizingInProcess = false;

		private void HostWindowForm_Resize(object sender, EventArgs e)
		{
			if (ResizingInProcess)
			{
				return;
			}

			ResizingInProcess = true;

			// The size is saved only after first display and only in the Normal state. Constructor
			// sizing and minimized or maximized sizes are therefore never stored. Fixed-size
			// controls store nothing.
			if (InitComplete)
			{
				if (WindowState == FormWindowState.Normal)
				{
					if (!(ctl is IFixedSizeControl))
					{
						Globals.Config.Set("W", Size.Width.ToString(), "Online." + winName + suffix);
						Globals.Config.Set("H", Size.Height.ToString(), "Online." + winName + suffix);
					}
				}
			}

			if (ctl is IFixedSizeControl fixedSizeCtl)
			{
				changeSizePanel.Visible = false;
				
					int hostBorderWidth = Width - pnlHost.ClientSize.Width;
					int hostBorderHeight = Height - pnlHost.ClientSize.Height;

					// The decoration is kept at least as large as the caption strip on its side.
					// Example: caption 22 high, measured border 0, FixedHeight 100, giving a
					// window height of 122.
					if (leftHeader)
					{
						if (hostBorderWidth < pnlTools.Width)
						{
							hostBorderWidth = pnlTools.Width;
						}

						if (hostBorderHeight < 0)
						{
							hostBorderHeight = 0;
						}
					}
					else
					{
						if (hostBorderWidth < 0)
						{
							hostBorderWidth = 0;
						}

						if (hostBorderHeight < pnlTools.Height)
						{
							hostBorderHeight = pnlTools.Height;
						}
					}

				int newWidth = hostBorderWidth + fixedSizeCtl.FixedWidth;
				int newHeight = hostBorderHeight + fixedSizeCtl.FixedHeight;
				if ((Size.Width != newWidth) || (Size.Height != newHeight))
				{
					base.Size = new System.Drawing.Size(newWidth, newHeight);
				}
			}

			ResizeCtl();

			bRequereToRefreshCanvas = true;
			ResizingInProcess = false;
		}

		protected void HostWindowForm_Move(object sender, EventArgs e)
		{
		}

		private void HostWindowForm_Shown(object sender, EventArgs e)
		{
			if (!InitComplete)
			{
				// WS_EX_TOOLWINDOW keeps the window out of Alt+Tab and the taskbar.
				int extendedStyle = Windows.GetWindowLong(this.Handle, GWL_EXSTYLE);
				Windows.SetWindowLong(this.Handle, GWL_EXSTYLE, extendedStyle | WS_EX_TOOLWINDOW);

				// Size and position are applied again once the window exists. InitComplete is set
				// only afterwards, so these resizes are not written back to the config.
				int setWidth = Helper.asInt(Globals.Config.Get("W", "Online." + winName + suffix));
				if (setWidth <= parameters.MinimumWidth) { setWidth = parameters.MinimumWidth; }

				this.Width = setWidth;

				int setHeight = Helper.asInt(Globals.Config.Get("H", "Online." + winName + suffix));

				if (setHeight < parameters.MinimumHeight) { setHeight = parameters.MinimumHeight; }

				this.Height = setHeight;

				CheckAndSetPosition(true);

				ResizeCtl();

				bRequereToRefreshCanvas = true;

				InitComplete = true;

				ctl.Focus();
			}
		}

		private void lblCaptions_Click(object sender, EventArgs e)
		{
		}

		private void HostWindowForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			HostWindowsController.RemoveWindow(this);
		}

		public void SendToHostedControl(object obj)
		{
			if (obj is GameProcessInfo)
			{
				skin = new Skin((GameProcessInfo)obj);
				LoadSkin();
			}

			if (ctl is IHostedControl)
			{
				((IHostedControl)ctl).UpdateInformation(obj);
				lblCaptions.Text = ((IHostedControl)ctl).Caption;
			}
		}

		private void HostWindowForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (ctl is IHostedControl)
			{
				try
				{
					((IHostedControl)ctl).OnClosing();
				}
				catch
				{
				}
			}
		}

		public void UpdateSettings()
		{
			LoadSkin();

			if (ctl is IDrawToOverlay)
			{
				if (!parameters.VisibleAsNormal)
				{
					if (Visible)
					{
						Visible = false;
					}

					bAlwaysHide = true;
				}
				else
				{
					bAlwaysHide = false;
					Visible = true;
				}

				bRequereToRefreshCanvas = true;
			}


			if (ctl is IUpdateSettingsFromHost)
			{
				bRequereToRefreshCanvas = true;
				((IUpdateSettingsFromHost)ctl).UpdateSettings();
			}

			ResizeCtl();
		}

		/// <summary>
		/// 12 and 22 must match the pnlTools width and height set in LeftHeader.
		/// </summary>
		private void ResizeCtl()
		{
			if (leftHeader)
			{
				pnlHost.Left = 12;
				pnlHost.Width = ClientSize.Width - 12;
				pnlHost.Top = 0;
				pnlHost.Height = ClientSize.Height;
			}
			else
			{
				pnlHost.Left = 0;
				pnlHost.Width = ClientSize.Width;
				pnlHost.Top = 22;
				pnlHost.Height = ClientSize.Height - 22;
			}
		}

		private void HostWindowForm_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Normal windows, and windows not bound to a parent, use the desktop work area with no
		/// screen offset. Otherwise the area is the client rect of the foreground window if its
		/// process name matches, else of the first process with that name. GetClientRect always
		/// gives left and top as 0, so the result is the client size. screenToClientDifference
		/// becomes the client origin in screen coordinates.
		/// </summary>
		public RECT GetMovableArea()
		{
			RECT r = new RECT() { left = 0, right = 0, top = 0, bottom = 0 };

			if (parameters.VisibleAsNormal || !parameters.BindPositionToParent)
			{
				screenToClientDifference = new POINT(0, 0);

				var workArea = System.Windows.SystemParameters.WorkArea;
				r.left = (int)workArea.Left;
				r.right = (int)workArea.Right;
				r.top = (int)workArea.Top;
				r.bottom = (int)workArea.Bottom;

				return r;

			}

			var workWindow = Windows.GetForegroundWindow();
			var process = ProcessCache.GetWindowThreadProcess(workWindow);

			if (process != null && process.ProcessName.ToLower().Trim() == "l2")
			{
				Windows.GetClientRect(workWindow, ref r);

				screenToClientDifference = new POINT(r.left, r.top);

				Windows.ClientToScreen(workWindow, ref screenToClientDifference);
			}
			else
			{
				// If no such process exists, r stays all zero and screenToClientDifference keeps
				// its previous value.
				var processes = Process.GetProcesses().Where(p => p.ProcessName.ToLower().Trim() == "l2").ToList();

				if (processes.Count > 0)
				{
					workWindow = processes[0].MainWindowHandle;

					Windows.GetClientRect(workWindow, ref r);

					screenToClientDifference = new POINT(r.left, r.top);

					Windows.ClientToScreen(workWindow, ref screenToClientDifference);
				}
			}

			return r;
		}

		/// <summary>
		/// Returns, in window coordinates, the part of the window that must stay inside the movable
		/// area. This is the caption strip (12 px wide on the left, or 22 px high on top), widened
		/// by any unhidden area the control reports.
		/// </summary>
		public RECT GetMustVisibleRect()
		{
			RECT r;

			// active zones
			if (leftHeader)
			{
				// {0,0, 12, this.Height}
				r = new RECT() { left = 0, right = 12, top = 0, bottom = this.Height };
			}
			else
			{
				// {0, 0, this.Width, 22}
				r = new RECT() { left = 0, right = this.Width, top = 0, bottom = 22 };
			}

			// With the caption hidden, the strip collapses to zero size, so only the control's
			// unhidden area counts.
			if (!ShowCaption)
			{
				r.top = r.bottom;
				r.right = r.left;
			}
			
			if (ctl != null)
			{
				// + unhidden area
				if (ctl is IHaveUnhiddenArea hiddenArea)
				{
					// The unhidden area is relative to the host panel, which sits 22 px below the
					// window top, hence the 22 px shift on the vertical edges.
					RECT clientRect = hiddenArea.GetUnhiddenArea();

					if (clientRect.left < r.left)
						r.left = clientRect.left;

					// 22 - hidden caption height
					if (clientRect.top + 22 < r.top)
						r.top = clientRect.top + 22;

					if (clientRect.bottom + 22 > r.bottom)
						r.bottom = clientRect.bottom + 22;

					if (clientRect.right > r.right)
						r.right = clientRect.right;
				}
			}

			// bad client => default rect
			if (r.top == r.bottom)
			{
				// Reached when nothing gave the strip any height. A small fixed patch is used so
				// the clamping still keeps part of the window reachable.
				if (leftHeader)
				{
					r.top = 2;
					r.bottom = 30;
					r.left = 1;
					r.right = 12;
				}
				else
				{
					r.top = 4;
					r.bottom = 18;
					r.left = 0;
					r.right = 20;
				}
			}

			return r;
		}

		public SimpleRect GetRect()
		{
			return new SimpleRect(Helper.asInt(Globals.Config.Get("X", "Online." + winName + suffix)),
				Helper.asInt(Globals.Config.Get("Y", "Online." + winName + suffix)),
				Helper.asInt(Globals.Config.Get("W", "Online." + winName + suffix)),
				Helper.asInt(Globals.Config.Get("H", "Online." + winName + suffix)));
		}

		public void SetRect(GameProcessInfo process, SimpleRect r)
		{
			if (skin == null)
			{
				skin = new Skin(process);
				LoadSkin();
			}

			SimpleRect oldR = GetRect();

			workingRect = WPFHelper.GetMovableArea(process, this);

			// Only changed fields are written. X and Y follow the same relative rules as
			// CheckAndSetPosition.
			if (r.X != oldR.X)
			{
				Globals.Config.Set("X", r.X.ToString(), "Online." + winName + suffix);
				Left = r.X + workingRect.left;
			}

			if (r.Y != oldR.Y)
			{
				Globals.Config.Set("Y", r.Y.ToString(), "Online." + winName + suffix);

				if (ctl is IHostedControl impl && impl.BottomAligned)
				{
					Top = workingRect.bottom - r.Y;
				}
				else
				{
					Top = workingRect.top + r.Y;
				}
			}

			if (r.W != oldR.W)
			{
				Globals.Config.Set("W", r.W.ToString(), "Online." + winName + suffix);
				Width = r.W;
			}

			if (r.H != oldR.H)
			{
				Globals.Config.Set("H", r.H.ToString(), "Online." + winName + suffix);
				Height = r.H;
			}

			CheckAndSetPosition(false, true);
		}

		public void InitWindowSizeAndPosition(GameProcessInfo process)
		{
			Width = process.ClientConfig.GetConfigInt("W", "Online." + winName + suffix, Globals.Config);
			Height = process.ClientConfig.GetConfigInt("H", "Online." + winName + suffix, Globals.Config);
			
			CheckAndSetPosition(true);
		}

		/// <summary>
		/// Recomputes the movable area and the must-visible strip, then keeps that strip inside the
		/// area. X and Y are stored relative to the area's left and top. When the control is
		/// BottomAligned, Y is stored as the distance from the area's bottom. With init it first
		/// places the window from the stored X/Y; with save it writes the clamped position back.
		/// </summary>
		private void CheckAndSetPosition(bool init = false, bool save = false)
		{
			workingRect = GetMovableArea();

			windowMustVisibleRect = GetMustVisibleRect();

			// An empty or inverted area leaves the window where it is and saves nothing, even when
			// init was requested. GetMovableArea returns an all-zero rect when no matching process
			// is found.
			if (workingRect.right <= workingRect.left)
			{
				return;
			}

			if (init)
			{
				if (ctl is IHostedControl impl && impl.BottomAligned)
				{
					Top = workingRect.bottom - Helper.asInt(Globals.Config.Get("Y", "Online." + winName + suffix));
				}
				else
				{
					Top = workingRect.top + Helper.asInt(Globals.Config.Get("Y", "Online." + winName + suffix));
				}
				
				Left = Helper.asInt(Globals.Config.Get("X", "Online." + winName + suffix)) + workingRect.left;
			}

			// The bottom check runs after the top check, so if the strip is taller than the area
			// the bottom edge wins. The right check likewise overrides the left. Example: area
			// 0..1080, strip 0..22, Top 1070 gives 1070+22 > 1080, so Top becomes 1058.
			if (Top + windowMustVisibleRect.top < workingRect.top) { Top = workingRect.top - windowMustVisibleRect.top; }
			if (Top + windowMustVisibleRect.bottom > workingRect.bottom) { Top = workingRect.bottom - windowMustVisibleRect.bottom; }

			if (Left + windowMustVisibleRect.left < workingRect.left) { Left = workingRect.left - windowMustVisibleRect.left; }
			if (Left + windowMustVisibleRect.right > workingRect.right) { Left = workingRect.right - windowMustVisibleRect.right; }

			// Example for a BottomAligned control with area bottom 1080 and Top 1058: the stored Y
			// is 22, and on init Top = 1080 - 22 again.
			if (save)
			{
				if (ctl is IHostedControl impl && impl.BottomAligned)
				{
					Globals.Config.Set("Y", (workingRect.bottom - Top).ToString(), "Online." + winName + suffix);
				}
				else
				{
					Globals.Config.Set("Y", (Top - workingRect.top).ToString(), "Online." + winName + suffix);
				}
				
				Globals.Config.Set("X", (Left - workingRect.left).ToString(), "Online." + winName + suffix);
			}
		}

		public void SetRelativePositionWindow(GameProcessInfo process, bool LoadSizeFromConfig = false)
		{
			if (LoadSizeFromConfig)
			{
				string sName = "Online." + winName + suffix;

				Width = process.ClientConfig.GetConfigInt("W", sName, Globals.Config);
				Height = process.ClientConfig.GetConfigInt("H", sName, Globals.Config);
			}

			if (skin == null)
			{
				skin = new Skin(process);
			}

			CheckAndSetPosition(true);
		}

		public bool RequereRefreshDrawOverlay
		{
			get
			{
				return bRequereToRefreshCanvas;
			}
			set
			{
				bRequereToRefreshCanvas = value;
			}
		}

		public HostShowParameters Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}

		public bool SupportsDrawToTexture => true;

		public bool TransparentContentBackground { get; set; }
		public int DecorWidth => Width - pnlHost.ClientSize.Width;
		public int DecorHeight => Height - pnlHost.ClientSize.Height;

		/// <summary>
		/// Nothing is queued for normal windows or HideOnDirect3D. The texture is created once and
		/// reused. It is queued at Left/Top on every call, even when nothing was redrawn.
		/// </summary>
		public bool ClientDrawToOverlay(RenderQueue renderQueue, int overlayWidth, int overlayHeight, bool forceRedraw)
		{
			// Without forceRedraw, the result stays true unless a redraw actually ran and reported
			// false.
			bool clientRedrawed = !forceRedraw;

			if (!Parameters.VisibleAsNormal && !Parameters.HideOnDirect3D)
			{
				if (forceRedraw || RequereRefreshDrawOverlay)
				{
					if (SupportsDrawToTexture)
					{
						if (windowTexture == null)
						{
							windowTexture = renderQueue.TextureManager.CreateTexture();
						}

						clientRedrawed = ClientDrawToTexture(windowTexture);
					}

					RequereRefreshDrawOverlay = false;
				}

				if (windowTexture != null)
				{
					renderQueue.AddCommand(new DrawSpriteCommand() { Texture = windowTexture, Position = new System.Drawing.PointF(Left, Top) });
				}
			}

			return clientRedrawed;
		}

		private bool ClientDrawToTexture(OverlayTexture tex)
		{
			tex.Width = this.Width;
			tex.Height = this.Height;

			if (ShowCaption)
			{
				if (ctl is IDrawToOverlay ctlDrawToOverlay)
				{
					if (ctlDrawToOverlay.IsDrawParentWindowSkin)
					{
						DrawSkinControl(pnlTools, tex);
					}
				}
				else
				{
					DrawSkinControl(pnlTools, tex);
				}
			}

			return (ctl is IDrawToOverlay drawingControl && drawingControl.DrawToTexture(tex));
		}

		private void DrawSkinControl(Control ctl, Stream overlayData, int overlayWidth, int overlayHeight)
		{
			using Bitmap bitmap = new Bitmap(ctl.Width, ctl.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using Graphics graphics = Graphics.FromImage(bitmap);

			SkinPaintEvent(ctl, new PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, ctl.Width, ctl.Height)));

			int imageStart = (overlayWidth * (bitmap.Height + this.Top - workingRect.top - 1) + 1 + (this.Left - workingRect.left)) * 4;
			int len = bitmap.Width * 4;
			byte[] data = new byte[len];

			MemoryStream bitMap = new MemoryStream();
			bitmap.Save(bitMap, System.Drawing.Imaging.ImageFormat.Bmp);

			bitMap.Seek(54, SeekOrigin.Begin);

			int srcImageStart = (int)bitMap.Length - bitmap.Height * 4 * bitmap.Width;

			while (bitMap.Position < (bitMap.Length - bitmap.Width * 4) && imageStart < overlayHeight * overlayWidth * 4 && imageStart >= 0)
			{
				bitMap.Seek(srcImageStart, SeekOrigin.Begin);
				bitMap.Read(data, 0, len);
				overlayData.Seek(imageStart, SeekOrigin.Begin);
				if (imageStart + len < overlayData.Length)
				{
					overlayData.Write(data, 0, len);
				}

				srcImageStart += bitmap.Width * 4;
				imageStart -= overlayWidth * 4;
			}
		}

		private void DrawSkinControl(Control ctl, OverlayTexture texture)
		{
			using Bitmap bitmap = new Bitmap(ctl.Width, ctl.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using Graphics graphics = Graphics.FromImage(bitmap);

			SkinPaintEvent(ctl, new PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, ctl.Width, ctl.Height)));

			texture.CopyFromBitmap(bitmap);
		}

		/// <summary>
		/// Feeds mouse input to a window that is drawn into the overlay rather than shown.
		/// xScreen/yScreen are converted to game-client coordinates, compared against Left/Top, and
		/// made relative to the host panel for the control. Returns true when any handler received
		/// the event.
		/// </summary>
		public bool ProcessHiddenMouseAction(GameProcessInfo process, MouseButtonState leftButtonPressed, bool rightButtonPressed, int xScreen, int yScreen)
		{
			bool sended = false;

			int x = xScreen - screenToClientDifference.X;
			int y = yScreen - screenToClientDifference.Y;

			bool clientIsControlRequireEvents = ctl is IProcessHiddenMouseEvents;

			// Only windows that are hidden and not shown as normal windows take these events.
			// Visible windows get real mouse messages instead.
			if (!Visible && !parameters.VisibleAsNormal)
			{
				int clientX = x - Left;
				int clientY = y - Top - 22;

				if (leftHeader)
				{
					clientX = x - Left - 12;
					clientY = y - Top;
				}

				// Lazy query: the zones are re-evaluated at each use below. Zones are in screen
				// coordinates, so the raw xScreen/yScreen are tested, not x/y.
				var mouseWasEnterZones = GetActiveZones().Where(z => z.isIn(xScreen, yScreen));

				bool buttonDownProcessed = false;

				/// left down
				if (leftButtonPressed == MouseButtonState.JUST_PRESSED || leftButtonPressed == MouseButtonState.STILL_PRESSED)
				{
					// A press is acted on only on the transition from NONE, so holding the button
					// does not repeat OnButtonDown.
					if (prevLeftButtonPressed == MouseButtonState.NONE)
					{
						buttonDownProcessed = true;

						if (x >= Left && x < Left + Width && y >= Top && y < Top + Height)
						{
							var zone = mouseWasEnterZones.FirstOrDefault();

							// WPF controls move - this is WinFormsHost behavior
							if (ShowCaption && bMovable && (y < pnlTools.Height + Top && x < pnlTools.Width + Left))
							{
								hiddenWindowMove = true;
								pnlTools_MouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
								sended = true;
							}

							if (Sizeble)
							{
								// The 16 px corner matches the size of changeSizePanel.
								if (x >= (Left + Width - 16) && y >= (Top + Height - 16))
								{
									hiddenWindowSize = true;
									changeSizePanel_MouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
									sended = true;
								}
							}

							// Any press inside the window captures the mouse. The release is then
							// delivered even if the cursor has left the window.
							captureMouseByControl = true;

							if (clientIsControlRequireEvents && zone != null)
							{
								((IProcessHiddenMouseEvents)ctl).OnButtonDown(process, zone, clientX, clientY, System.Windows.Input.MouseButton.Left);
								sended = true;
							}
						}
					}
				}

				/// left up
				if (leftButtonPressed == MouseButtonState.NONE && captureMouseByControl)
				{
					var zone = mouseWasEnterZones.FirstOrDefault();

					captureMouseByControl = false;

					if (clientIsControlRequireEvents)
					{
						((IProcessHiddenMouseEvents)ctl).OnButtonUp(process, zone, clientX, clientY, System.Windows.Input.MouseButton.Left);
						sended = true;
					}

					if (ShowCaption && bMovable)
					{
						// WPF controls move - this is WinFormsHost behavior
						if ((y < pnlTools.Height + Top && x < pnlTools.Width + Left) || hiddenWindowMove)
						{
							pnlTools_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
							sended = true;
						}
					}

					if (hiddenWindowSize)
					{
						changeSizePanel_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
					}

					hiddenWindowMove = false;
					hiddenWindowSize = false;

					// Click event
					if (x >= Left && x < Left + Width && y >= Top && y < Top + Height)
					{
						if (clientIsControlRequireEvents)
						{
							// A release that follows STILL_PRESSED is reported as a double click.
							// Any other prior state is reported as a click.
							if (prevLeftButtonPressed == MouseButtonState.STILL_PRESSED)
							{
								((IProcessHiddenMouseEvents)ctl).OnButtonDblClicked(process, zone, clientX, clientY, System.Windows.Input.MouseButton.Left);
							}
							else
							{
								((IProcessHiddenMouseEvents)ctl).OnButtonClicked(process, zone, clientX, clientY, System.Windows.Input.MouseButton.Left);
							}
							sended = true;
						}
					}
				}

				// Move and hover are skipped in the call that handled a press, and also when the
				// position has not changed since the last call.
				if (!buttonDownProcessed && (prevX != x || prevY != y)) // Mouse move or Hover event
				{
					var zones = mouseWasEnterZones.ToList();

					// mouse was pressed and mouse in move-mode
					if (captureMouseByControl)
					{
						if (clientIsControlRequireEvents)
						{
							((IProcessHiddenMouseEvents)ctl).OnMouseMove(process, clientX, clientY);
						}

						sended = true;

						// WPF controls move - this is WinFormsHost behavior
						if (ShowCaption && bMovable && hiddenWindowMove)
						{
							pnlTools_MouseMove(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
						}

						if (hiddenWindowSize)
						{
							changeSizePanel_MouseMove(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
						}
					}
					else
					{
						if ((x >= Left && x < Left + Width) && (y >= Top && y < Top + Height))
						{
							if (clientIsControlRequireEvents)
							{
								((IProcessHiddenMouseEvents)ctl).OnMouseHover(process, zones, clientX, clientY);
							}
						}
					}
				}

				// The previous button state and position must be saved on every call. The edge
				// detection above depends on them.
				prevLeftButtonPressed = leftButtonPressed;

				prevX = x;
				prevY = y;
			}

			return sended;
		}

		POINT screenToClientDifference = new POINT(0, 0);

		/// <summary>
		/// The caption strip in screen coordinates, offset by the game client's origin.
		/// </summary>
		public IEnumerable<SimpleRect> GetActiveZones()
		{
			var z = new List<SimpleRect>();

			if (ShowCaption)
			{
				if (leftHeader)
				{
					z.Add(new SimpleRect(Left + screenToClientDifference.X, Top + screenToClientDifference.Y, 12, ClientSize.Height));
				}
				else
				{
					z.Add(new SimpleRect(Left + screenToClientDifference.X, Top + screenToClientDifference.Y, ClientSize.Width, 22));
				}
			}

			return z;
		}

		protected override void OnClosed(EventArgs e)
		{
			windowTexture?.Dispose();
			windowTexture = null;

			base.OnClosed(e);
		}

		public void StartVisualTransition()
		{

		}

		void IHostWindow.Close() => Close();
		void IHostWindow.Show() => Show();
		void IHostWindow.Activate() => Activate();
		bool IHostWindow.TopMost { get => TopMost; set => TopMost = value; }

		private OverlayTexture windowTexture;
	    
	}
}
