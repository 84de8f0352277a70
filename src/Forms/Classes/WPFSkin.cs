using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using Informer.Online.Classes;

namespace Informer.Online.Forms.Classes
{
    [Obsolete("Интегрировано в класс Skin")]
    public class WPFSkin
    {
        /// <summary>
        /// Skins are cached by CurrentSkin name for the life of the process. A later Skin with the
        /// same name reuses the first one's directory and config.
        /// </summary>
        private static readonly Dictionary<string, WPFSkin> loadedSkins = new Dictionary<string, WPFSkin>();
        private readonly string skinDir;
        private readonly Skin skin;
        private ResourceDictionary resources;
        public static WPFSkin GetSkin(Skin skin) {
            if (!loadedSkins.TryGetValue(skin.CurrentSkin, out WPFSkin cs)) {
                cs = new WPFSkin(skin);
                loadedSkins.Add(skin.CurrentSkin, cs);
            }
            return cs;
        }
        protected WPFSkin(Skin skin) {
            this.skinDir = skin.CurrentSkinDir();
            this.skin = skin;
        }
        private System.Windows.Media.Imaging.BitmapImage LoadBitmap(string name) {
            // The cache option is set between BeginInit and EndInit; set later, it is ignored.
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(Path.Combine(this.skinDir, name));
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
        private void LoadResources() {
            this.resources = new ResourceDictionary();
            // Each button image is cut into a 5px left cap, a stretchable middle and a 5px right
            // cap. For example, a 100px-wide image gives slices at x=0 (width 5), x=5 (width 90)
            // and x=95 (width 5).
            int left = 5, right = 5;

            try
            {
                BitmapImage normal;
                BitmapImage over = null;
                BitmapImage down = null;

                if (this.skin.Config.Button != null && !string.IsNullOrWhiteSpace(this.skin.Config.Button.Normal))
                {
                    normal = this.LoadBitmap(this.skin.Config.Button.Normal);
                }
                else
                {
                    normal = this.LoadBitmap("c3_bigbutton.png");
                }

                try
                {
                    if (this.skin.Config.Button != null && !string.IsNullOrWhiteSpace(this.skin.Config.Button.Over))
                    {
                        over = this.LoadBitmap(this.skin.Config.Button.Over);
                    }
                    else
                    {
                        over = this.LoadBitmap("c3_bigbutton_over.png");

                    }
                }
                catch
                {
                    over = normal;
                }

                try
                {
                    if (this.skin.Config.Button != null && !string.IsNullOrWhiteSpace(this.skin.Config.Button.Down))
                    {
                        down = this.LoadBitmap(this.skin.Config.Button.Down);
                    }
                    else
                    {
                        down = this.LoadBitmap("c3_bigbutton_down.png");
                    }
                }
                catch
                {
                    down = normal;
                }

                int height = normal.PixelHeight;
                int width = normal.PixelWidth - left - right;
                if (width < 0) width = 0;

                this.resources["L2ButtonImage0"] = new CroppedBitmap(normal, new Int32Rect(0, 0, left, height));
                this.resources["L2ButtonImage1"] = new CroppedBitmap(normal, new Int32Rect(left, 0, width, height));
                this.resources["L2ButtonImage2"] = new CroppedBitmap(normal, new Int32Rect(width + left, 0, right, height));

                this.resources["L2ButtonImageOver0"] = new CroppedBitmap(over, new Int32Rect(0, 0, left, height));
                this.resources["L2ButtonImageOver1"] = new CroppedBitmap(over, new Int32Rect(left, 0, width, height));
                this.resources["L2ButtonImageOver2"] = new CroppedBitmap(over, new Int32Rect(width + left, 0, right, height));

                this.resources["L2ButtonImageDown0"] = new CroppedBitmap(down, new Int32Rect(0, 0, left, height));
                this.resources["L2ButtonImageDown1"] = new CroppedBitmap(down, new Int32Rect(left, 0, width, height));
                this.resources["L2ButtonImageDown2"] = new CroppedBitmap(down, new Int32Rect(width + left, 0, right, height));
            }
            catch (System.IO.FileNotFoundException) { }
        }
        public void ApplyTo(Control control) {
            if (control != null) {
                // Resources are built once. The same dictionary instance is then merged into every
                // control that this skin is applied to.
                if (this.resources == null) {
                    this.LoadResources();
                }
                control.Resources.MergedDictionaries.Add(this.resources);
            }
        }
    }
}
