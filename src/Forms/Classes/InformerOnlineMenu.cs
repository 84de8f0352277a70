using Informer.Common.Classes;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Informer.Online.Forms.Classes
{
    /// <summary>
    /// Drop-down menu drawn as one overlay texture, with 20-pixel rows whose width is set by the
    /// widest item text.
    /// </summary>
    public class InformerOnlineMenu: IOverlayElement, IOverlayMouseHandler
    {
        /// <summary>
        /// Static registry of every menu across all processes. Menus leave it only through
        /// RemoveMenusForProcess.
        /// </summary>
        private static List<InformerOnlineMenu> allMenus = new List<InformerOnlineMenu>();
        private bool show;
        /// <summary>
        /// A value of -1 means the width must be measured again and the texture rebuilt on the next
        /// DrawToOverlay.
        /// </summary>
        private int staticWidth = -1;
        /// <summary>
        /// Index of the highlighted row baked into the current texture. A mismatch with
        /// activatedItem triggers a redraw.
        /// </summary>
        private int textureRenderedItem = -1;
        private int activatedItem = -1;
        private string menuName;
        private uint processId;
        private List<InformerOnlineMenuItem> items = new List<InformerOnlineMenuItem>();
        private ITextureFragment texture; // display texture
        private FontProperties fontProperties = new FontProperties(null) { FontSize = 9 };
        private int displayPositionX, displayPositionY;

        public string MenuName { get { return menuName; } set { menuName = value; } }
        public bool Visible { get { return show; } set { show = value; } }
        public int X { get { return displayPositionX; } }
        public int Y { get { return displayPositionY; } }
        public Informer.Online.Classes.WinApi.POINT RelativePosition { get; set; }
        /// <summary>
        /// Setting a new font resets the width so the texture is measured and redrawn with that
        /// font.
        /// </summary>
        public FontProperties FontProperties { get { return fontProperties; } set { fontProperties = value; staticWidth = -1; } }
        public int ActivatedItem { get { return activatedItem; } set { activatedItem = value;  }}
        
        public event Action<GameProcessInfo, InformerOnlineMenu, InformerOnlineMenuItem> OnClick;

        public InformerOnlineMenu(GameProcessInfo _info, string _menuName, IEnumerable<string> _items)
            : this(_info, _menuName, _items.Select(i => new InformerOnlineMenuItem() { Text = i }))
        {
        }

        public InformerOnlineMenu(GameProcessInfo _info, string _menuName, IEnumerable<InformerOnlineMenuItem> _items)
        {
            this.menuName = _menuName;
            this.processId = _info.ProcessId;

            SetItems(_items);

            allMenus.Add(this);
        }

        public void SetItems(IEnumerable<string> _items)
        {
            SetItems(_items.Select(i => new InformerOnlineMenuItem() { Text = i }));
        }

        /// <summary>
        /// Items are mutated in place: each gets its Menu and Index reassigned, so an item object
        /// should not be shared between menus. The width is reset so the texture is measured and
        /// redrawn with the new items.
        /// </summary>
        public void SetItems(IEnumerable<InformerOnlineMenuItem> _items)
        {
            staticWidth = -1;
            this.items.Clear();
            int index = 0;
            // The index counter lives outside the lambda, so indexes run 0..n-1 in enumeration
            // order.
            this.items.AddRange(_items.Select(p => { p.Menu = this; p.Index = index++; return p; }));
        }

        /// <summary>
        /// Hides every menu except the one given. Passing null hides all menus.
        /// </summary>
        public static void CloseAllOtherMenus(InformerOnlineMenu menu)
        {
            if (menu == null)
            {
                allMenus.ForEach(delegate (InformerOnlineMenu m)
                {
                    m.Hide();
                });
            }
            else
            {
                allMenus.ForEach(delegate (InformerOnlineMenu m)
                {
                    if (m != menu)
                    {
                        m.Hide();
                    }
                });
            }
        }

        public static void RemoveMenusForProcess(uint _processId)
        {
            allMenus.RemoveAll(m => m.processId == _processId);
        }

        /// <summary>
        /// Hit-tests the cursor against visible menus of the process. The first menu with a hit row
        /// stops the search, and every menu checked before it loses its highlight.
        /// </summary>
        public static void MouseMove_Process(uint processId, int x, int y)
        {
            foreach (var menu in allMenus.Where(m => m.show && m.processId == processId))
            {
                var itemHeight = menu.items.Count * 20;
                // Both bounds are inclusive. A y exactly at the bottom edge gives index Count,
                // which is then mapped to -1 below.
                if (x >= menu.displayPositionX && x <= menu.displayPositionX + menu.staticWidth
                    && y >= menu.displayPositionY && y <= menu.displayPositionY + itemHeight)
                {
                    // Row index from the offset, e.g. y 45 px below the top gives 45/20 = row 2.
                    var itemIndex = (y - menu.displayPositionY) / 20;
                    if (itemIndex >= menu.items.Count)
                    {
                        itemIndex = -1;
                    }

                    menu.activatedItem = itemIndex;
                }
                else
                {
                    menu.activatedItem = -1;
                }

                if (menu.activatedItem >= 0)
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Returns the measured text width rounded up by adding 1 before truncating. Text is
        /// assumed to fit in a 1000x1000 layout box.
        /// </summary>
        public static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            using (var format = new StringFormat())
            {
                var rect = new RectangleF(0, 0, 1000, 1000);
                var ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
                format.SetMeasurableCharacterRanges(ranges);

                var regions = graphics.MeasureCharacterRanges(text, font, rect, format);
                rect = regions[0].GetBounds(graphics);
                foreach (var region in regions)
                    region.Dispose();
                return (int)(rect.Right + 1.0f);
            }
        }

        /// <summary>
        /// Redraws the whole menu. The active row fills its full 20-pixel slot, while other rows
        /// are inset by 2 px horizontally and 1 px vertically.
        /// </summary>
        private void DrawMenuDropDown(ITextureFragment fragment)
        {
            var itemHeight = items.Count * 20;
            var width = staticWidth;
            // Throws if staticWidth is still negative or if there are no items, because Bitmap
            // needs positive sizes.
            using (Bitmap bitmap = new Bitmap(width, itemHeight, PixelFormat.Format32bppArgb))
            {
                bitmap.SetResolution(96.0f, 96.0f);
                using (Graphics gr = Graphics.FromImage(bitmap))
                {
                    using (var font = new System.Drawing.Font(fontProperties.FontFamily.Source, ((float)fontProperties.FontSize)))
                    using (var background = new SolidBrush(System.Drawing.Color.FromArgb(160, 60, 60, 60)))
                    using (var itemBackground = new SolidBrush(System.Drawing.Color.FromArgb(160, 0, 0, 0)))
                    using (var itemBackgroundActive = new SolidBrush(System.Drawing.Color.FromArgb(255, 47, 74, 113)))
                    {
                        gr.FillRectangle(background, 0, 0, width, bitmap.Height);
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (i != activatedItem)
                            {
                                gr.FillRectangle(itemBackground, 2, i * 20 + 1, width - 4, 18);
                            }
                            else
                            {
                                gr.FillRectangle(itemBackgroundActive, 0, i * 20, width, 20);
                            }

                            var text = items[i].Text;
                            gr.DrawString(text, font, System.Drawing.Brushes.White, new PointF(4, 20 * i + 1));
                        }

                        fragment.CopyFromBitmap(bitmap);
                    }
                }

            }
        }

        /// <summary>
        /// Has no effect on a menu that is already shown, so repeated calls keep its position and
        /// highlight.
        /// </summary>
        public void Show(int x, int y)
        {
            if (!show)
            {
                activatedItem = -1;
                staticWidth = -1;
                textureRenderedItem = -1;
                show = true;
                displayPositionX = x;
                displayPositionY = y;
            }
        }

        public void Hide()
        {
            show = false;
        }

        /// <summary>
        /// Order matters: free the stale texture, measure the width, allocate the texture, then
        /// redraw if the highlight changed.
        /// </summary>
        public void DrawToOverlay(RenderQueue renderQueue, int screenX, int screenY)
        {
            if (texture != null && staticWidth < 0)
            {
                texture.Free();
                texture = null;
            }

            if (staticWidth < 0)
            {
                // A scratch bitmap used only to get a Graphics object for measuring text.
                using (Bitmap bitmap = new Bitmap(1000, 40, PixelFormat.Format32bppArgb))
                {
                    bitmap.SetResolution(96.0f, 96.0f);
                    using (var font = new System.Drawing.Font(fontProperties.FontFamily.Source, ((float)fontProperties.FontSize)))
                    using (Graphics gr = Graphics.FromImage(bitmap))
                    {
                        foreach(var item in items)
                        {
                            // The extra 8 px gives a 4 px text margin on each side.
                            var width = MeasureDisplayStringWidth(gr, item.Text, font) + 8;
                            if (width > staticWidth)
                            {
                                staticWidth = width;
                            }
                        }
                    }
                }
            }

            if (texture == null)
            {
                var itemHeight = items.Count * 20;
                texture = renderQueue.TextureManager.AllocateFragment(staticWidth, itemHeight);
                DrawMenuDropDown(texture);
            }

            if (activatedItem != textureRenderedItem)
            {
                DrawMenuDropDown(texture);
                textureRenderedItem = activatedItem;
            }

            this.displayPositionX = screenX;
            this.displayPositionY = screenY;
            // The stored position is refreshed on every frame so MouseMove_Process hit-tests where
            // the menu was actually drawn.
            renderQueue.AddCommand(new DrawSpriteCommand() { Texture = texture, Position = new PointF(screenX, screenY) });
        }

        /// <summary>
        /// One 20-pixel-high zone per row, tagged with a fresh item that carries only Menu and
        /// Index. This relies on item equality by Menu and Index.
        /// </summary>
        public List<SimpleRect> GetActiveZone(int screenX, int screenY)
        {
            var list = new List<SimpleRect>();

            for (int i = 0; i < items.Count;i++)
            {
                list.Add(new SimpleRect(screenX, screenY + 20 * i, staticWidth, 20) { Tag = new InformerOnlineMenuItem() { Menu = this, Index = i } });
            }

            return list;
        }

        public static InformerOnlineMenu ShowMenu(GameProcessInfo process, string name, List<string> list, int x, int y)
        {
            return ShowMenu(process, name, list.Select(s => new InformerOnlineMenuItem(s)), x, y);
        }

        /// <summary>
        /// Menus are reused by process and name, so repeated calls replace the items of the
        /// existing menu instead of creating duplicates.
        /// </summary>
        public static InformerOnlineMenu ShowMenu(GameProcessInfo process, string name, IEnumerable<InformerOnlineMenuItem> items, int x, int y)
        {
            var menu = allMenus.FirstOrDefault(m => m.processId == process.ProcessId && m.menuName == name);
            if (menu != null)
            {
                menu.SetItems(items);
            }
            else
            {
                menu = new InformerOnlineMenu(process, name, items);
            }

            menu.Show(x, y);
            return menu;
        }

        internal static void RaiseOnClickEvent(GameProcessInfo process, InformerOnlineMenuItem menuItem)
        {
            menuItem.Menu.RaiseOnClickEvent(process, menuItem.Index);
        }

        /// <summary>
        /// The menu hides before handlers run, so a handler can show this menu again.
        /// </summary>
        private void RaiseOnClickEvent(GameProcessInfo process, int itemIndex)
        {
            Hide();
            OnClick?.Invoke(process, this, items[itemIndex]);
        }

        #region IOverlayElement
        void IOverlayElement.DrawToOverlay(IOverlayManager overlay, int x, int y)
        {
            DrawToOverlay(overlay.RenderQueue, x, y);
        }
        #endregion

        #region IOverlayMouseHandler
        IEnumerable<SimpleRect> IOverlayMouseHandler.GetLocalActiveZones(int dx, int dy)
        {
            return GetActiveZone(dx, dy);
        }

        void IOverlayMouseHandler.OnMouseMove(IOverlayManager overlay, object tag, int x, int y)
        {
        }

        void IOverlayMouseHandler.OnMouseDown(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
        {
        }

        void IOverlayMouseHandler.OnMouseUp(IOverlayManager overlay, object tag, int x, int y, MouseButton button)
        {
        }

        void IOverlayMouseHandler.OnDoubleClick(IOverlayManager overlay, object tag, MouseButton button)
        {
        }

        void IOverlayMouseHandler.OnClick(IOverlayManager overlay, object tag, MouseButton button)
        {
            if (tag is InformerOnlineMenuItem menuItem && button == MouseButton.Left)
            {
                RaiseOnClickEvent(overlay.Process, menuItem);
            }
        }

        void IOverlayMouseHandler.OnMouseEnter(IOverlayManager overlay, object tag)
        {
            if (tag is InformerOnlineMenuItem menuItem && menuItem.Menu == this)
            {
                ActivatedItem = menuItem.Index;
            }
        }

        void IOverlayMouseHandler.OnMouseLeave(IOverlayManager overlay, object tag)
        {
            if (tag is InformerOnlineMenuItem menuItem && menuItem.Menu == this)
            {
                if (ActivatedItem == menuItem.Index)
                    ActivatedItem = -1;
            }
        }
        #endregion IOverlayMouseHandler

    }
}
