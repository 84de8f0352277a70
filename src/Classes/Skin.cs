using Informer.Online.Forms.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Effects;
using Informer.Classes;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Informer.Common.Tables;
using Informer.Online.Core.Classes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Informer.Online.Objects;
using System.Text.Json;
using System.Reflection;

namespace Informer.Online.Classes
{
    public class Skin
    {
        public GameProcessInfo ProcessInfo { get; }
        string dir;
        public string Name { get; }

        private List<SkinElement> skins = new List<SkinElement>();

        private readonly Dictionary<String, BitmapSource> loadedImages
            = new Dictionary<string, BitmapSource>(StringComparer.OrdinalIgnoreCase);

        // Cached config loaded from the skin.json file in the skin's directory.
        SkinConfig cfg;

        public Skin(GameProcessInfo _info, String _skinName)
        {
            ProcessInfo = _info;
            this.Name = _skinName;
            // The directory falls back to "Default" when the named skin folder is missing, so Name
            // and dir may disagree.
            dir = GetSkinDir(Name);
        }
        public Skin(GameProcessInfo _info)
            : this(_info, GetSelectedSkinName(_info))
        {
        }

        public static string GetSelectedSkinName(GameProcessInfo processInfo)
        {
            string result = "";
            if (processInfo != null)
            {
                // The per-game setting wins first; auto-selection then overrides it only when the
                // version's code has an entry in autoskin.ini, otherwise the setting is kept.
                result = processInfo.BaseConfig.Get("SkinName", "Online");
                if (processInfo.SkinAutoSelect)
                    result = AutoSelect(processInfo.Version.Code, result);
            }
            // Falls back to the global setting when the per-game value is blank or no process info
            // was given; "Default" is the last resort if that is empty too.
            if (string.IsNullOrWhiteSpace(result))
                result = Globals.Config.Get("SkinName", "Online");
            if (string.IsNullOrEmpty(result))
                result = "Default";
            // Only the first name ever resolved is remembered; later calls never overwrite it.
            if (string.IsNullOrEmpty(startedWithSkin))
                startedWithSkin = result;
            return result;
        }
        public string CurrentSkin
        {
            get
            {
                // Re-resolved on every read, so it can differ from Name and dir, which are fixed
                // when this instance is built.
                return GetSelectedSkinName(ProcessInfo);
            }
            set
            {
                // Without process info the setter does nothing, so the global setting is never
                // changed here.
                if (ProcessInfo != null)
                    ProcessInfo.BaseConfig.Set("SkinName", value, "Online");
            }
        }
        public string CurrentSkinDir()
        {
            return GetSkinDir(CurrentSkin);
        }

        public string FilePath(string filename)
        {
            return Path.Combine(dir, filename);
        }

        public void Add(SkinElement se)
        {
            skins.Add(se);
        }
        public void ClearSkins()
        {
            skins.Clear();
        }
        static string GetSkinDir(string skinName)
        {
            var result = Path.Combine(SkinsDir(), skinName);

            // Only the directory's existence is checked; a missing "Default" folder is still
            // returned as is.
            if (!Directory.Exists(result))
                result = Path.Combine(SkinsDir(), "Default");

            return result;
        }
        public static string SkinsDir()
        {
            // In the Windows Forms designer the program directory is the designer's own, so the
            // Skins folder is found beside the open solution instead.
            bool designMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            string result = Path.Combine(Globals.ProgramDir, "Skins");
            if (designMode)
            {
                // GetActiveObject throws when no Visual Studio instance is registered, and
                // ActiveDocument is read before the solution check, so design mode needs an open
                // document.
                EnvDTE.DTE dte = (EnvDTE.DTE)Marshal.GetActiveObject("VisualStudio.DTE");
                if (dte != null)
                {
                    string fileName = Path.GetDirectoryName(dte.ActiveDocument.FullName);
                    var sln = dte.Solution;
                    if (sln != null)
                    {
                        result = Path.GetDirectoryName(sln.FullName);
                        result = Path.Combine(result, "Informer.Online");
                        result = Path.Combine(result, "Skins");
                    }
                }
            }
            return result;
        }
        public static bool CanAutoSelect
        {
            get
            {
                return File.Exists(Path.Combine(SkinsDir(), "autoskin.ini"));
            }
        }
        public static string AutoSelect(string chronicleCode, string defaultSkin)
        {
            var autoSkin = new IniFile(Path.Combine(SkinsDir(), "autoskin.ini"));
            // Reads the key named by the chronicle code from the "ChronicleSkin" section; a
            // missing or blank entry yields defaultSkin.
            var skin = autoSkin.Get(chronicleCode, "ChronicleSkin");
            if (string.IsNullOrWhiteSpace(skin))
                return defaultSkin;
            return skin;
        }
        public Image LoadImage(string imageFile)
        {
            if (imageFile != null)
            {
                var imageFilePath = Path.Combine(dir, imageFile);
                try
                {
                    // Missing or unreadable files give null instead of throwing. Image.FromFile
                    // keeps the file locked until the image is disposed.
                    if (File.Exists(imageFilePath))
                        return Image.FromFile(imageFilePath);
                }
                catch
                {
                }
            }
            return null;
        }
        [Obsolete()]
        public void PaintSkin(object sender, PaintEventArgs e)
        {
            // Elements are drawn in the order they were added, so later ones paint over earlier
            // ones.
            var skinElements = this.skins.Where(p => p.Control == sender).ToList();
            if (skinElements.Count > 0)
            {
                // Nearest-neighbour keeps pixel-art edges sharp when fill modes stretch an image.
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                skinElements.ForEach(sk =>
                {
                    if (sk.Image != null)
                    {
                        switch (sk.ElementUsing)
                        {
                            case SkinElementUsing.Left: e.Graphics.DrawImage(sk.Image, 0, 0, sk.Image.Width, sk.Image.Height); break;
                            case SkinElementUsing.Top: e.Graphics.DrawImage(sk.Image, 0, 0, sk.Image.Width, sk.Image.Height); break;
                            // Integer division centres with the odd pixel on the right or bottom;
                            // e.g. control width 101, image 20 gives x = 40.
                            case SkinElementUsing.Center: e.Graphics.DrawImage(sk.Image, (((Control)sender).Width - sk.Image.Width) / 2, (((Control)sender).Height - sk.Image.Height) / 2, sk.Image.Width, sk.Image.Height); break;
                            case SkinElementUsing.CenterHover:
                                var r = new System.Drawing.Rectangle((((Control)sender).Width - sk.Image.Width) / 2, (((Control)sender).Height - sk.Image.Height) / 2, sk.Image.Width, sk.Image.Height);
                                var cp = ((Control)sender).PointToClient(Cursor.Position);
                                // Drawn only while the cursor is over the control, borders
                                // included.
                                if (cp.X >= 0 && cp.X <= ((Control)sender).Width && cp.Y >= 0 && cp.Y <= ((Control)sender).Height)
                                    e.Graphics.DrawImage(sk.Image, r);
                                break;
                            // The extra 1 pixel keeps the image off the last column; e.g. width
                            // 100, image 10 gives x = 89.
                            case SkinElementUsing.Right: e.Graphics.DrawImage(sk.Image, ((Control)sender).Width - sk.Image.Width - 1, 0, sk.Image.Width, sk.Image.Height); break;
                            case SkinElementUsing.Bottom: e.Graphics.DrawImage(sk.Image, 0, ((Control)sender).Height - sk.Image.Height - 1, sk.Image.Width, sk.Image.Height); break;
                            case SkinElementUsing.HorizontalFill: e.Graphics.DrawImage(sk.Image, 0, 0, ((Control)sender).Width, sk.Image.Height); break;
                            case SkinElementUsing.VerticalFill: e.Graphics.DrawImage(sk.Image, 0, 0, sk.Image.Width, ((Control)sender).Height); break;
                            default: e.Graphics.DrawImage(sk.Image, new System.Drawing.Point(0, 0)); break;
                        }
                    }
                });
            }
        }
        // The configuration of the skin in the skin.json.
        public SkinConfig Config
        {
            get
            {
                if (cfg == null)
                {
                    string json = Path.Combine(dir, "skin.json");
                    if (File.Exists(json))
                    {
                        // Parsed once and cached; a malformed file throws here on every read,
                        // since cfg stays null.
                        cfg = JsonSerializer.Deserialize<SkinConfig>(File.ReadAllText(json));
                        if (cfg.CustomWindows == null)
                            cfg.CustomWindows = new Dictionary<string, WindowSkinConfig>();
                        // Backward-compatibility with old config format, for the entries it gives.
                        if (!cfg.CustomWindows.ContainsKey("SystemMessages") && cfg.SystemMessages != null)
                            cfg.CustomWindows["SystemMessages"] = cfg.SystemMessages;
                        if (!cfg.CustomWindows.ContainsKey("KnowledgeBase") && cfg.KnowledgeBase != null)
                            cfg.CustomWindows["KnowledgeBase"] = cfg.KnowledgeBase;
                        if (!cfg.CustomWindows.ContainsKey("Statistics") && cfg.Statistics != null)
                            cfg.CustomWindows["Statistics"] = cfg.Statistics;
                        // The skin may define the base config for custom windows to inherit from.
                        if (cfg.Window != null)
                        {
                            // The base window inherits the skin-wide background before windows
                            // merge from it, so the colour reaches them too.
                            if (cfg.Window.BackgroundColorHex == null)
                            {
                                cfg.Window.BackgroundColorHex = cfg.BackgroundColorHex;
                            }
                            // Inherit the config from the skin wide config.
                            foreach (var windowConfig in cfg.CustomWindows.Values)
                            {
                                if (windowConfig.BasedOn == null)
                                {
                                    MergeConfigs(windowConfig, cfg.Window);
                                }
                            }
                        }
                        // Each window may be based on another window config.
                        foreach (var windowConfig in cfg.CustomWindows.Values)
                        {
                            WindowSkinConfig baseConfig;
                            if (windowConfig.BasedOn != null &&
                                cfg.CustomWindows.TryGetValue(windowConfig.BasedOn, out baseConfig))
                            {
                                MergeConfigs(windowConfig, baseConfig);
                            }
                        }
                    }
                    else
                    {
                        cfg = new SkinConfig();
                    }
                }
                return cfg;
            }
        }

        // Returns the configuration for the specified window
        public WindowSkinConfig GetWindowConfig(String windowName)
        {
            WindowSkinConfig result;
            // An unknown window name yields the skin-wide Window config, which may be null.
            if (Config.CustomWindows != null &&
                Config.CustomWindows.TryGetValue(windowName, out result))
                return result;
            else
                return Config.Window;
        }

        // Returns a list of all skin directory names.
        public static List<string> GetSkinList()
        {
            // Lists folder names only; an autoskin.ini or other file in the folder is not
            // included.
            return Directory.GetDirectories(SkinsDir()).Select(p => Path.GetFileName(p)).ToList();
        }

        // WPF support
        internal ImageBrush CreateWPFImageBrush(string imageFile, Stretch stretch = Stretch.None, AlignmentX xa = AlignmentX.Center, AlignmentY ya = AlignmentY.Center)
        {
            var brush = new ImageBrush(LoadWPFImageAsSource(imageFile)) { Stretch = stretch, AlignmentX = xa, AlignmentY = ya };
            // Frozen so the brush can be shared across threads and is not change-tracked.
            brush.Freeze();
            return brush;
        }
        internal BitmapSource LoadWPFImageAsSource(string imageFile)
        {
            return GetWPFImageSource(imageFile);
        }

        /// <summary>
        /// Names are tried in order and the first one that loads wins; null names are skipped.
        /// </summary>
        internal BitmapSource GetWPFImageSource(params string[] names)
        {
            foreach (string imageFile in names)
            {
                if (imageFile == null)
                    continue;
                // An empty name stops the search at once, so later fallbacks are not tried.
                if (imageFile.Length == 0)
                    return null;
                BitmapSource cachedBitmap;
                if (loadedImages.TryGetValue(imageFile, out cachedBitmap))
                {
                    // Missing files are cached as null so the disk is checked only once per name;
                    // the search moves on to the next name.
                    if (cachedBitmap != null)
                    {
                        return cachedBitmap;
                    }
                    continue;
                }
                var imageFilePath = Path.Combine(dir, imageFile);
                if (File.Exists(imageFilePath))
                {
                    // OnLoad, set before EndInit, reads the whole file at EndInit, so the file is
                    // not held open afterwards.
                    var result = new BitmapImage();
                    result.BeginInit();
                    result.UriSource = new Uri(imageFilePath);
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.EndInit();
                    loadedImages.Add(imageFile, result);
                    return result;
                }
                else
                {
                    loadedImages.Add(imageFile, null);
                }
            }
            return null;
        }

        private static void MergeConfigs<ConfigType>(
            ConfigType config, ConfigType baseConfig) where ConfigType : class
        {
            // Find all non-null properties in the base config and set any null
            // properties in the target config to the corresponding values.
            foreach (var propertyInfo in typeof(ConfigType).GetProperties())
            {
                // Shallow, one-level fill: only null properties take the base value, so value-type
                // properties and nested objects are never merged field by field.
                if (propertyInfo.CanRead && propertyInfo.CanWrite &&
                    propertyInfo.GetValue(config) == null)
                {
                    propertyInfo.SetValue(config, propertyInfo.GetValue(baseConfig));
                }
            }
        }

        public void UpdateReources(System.Windows.ResourceDictionary resources)
        {
            // Config values come first, built-in file names second. If neither normal image exists
            // imageAll is null and the reads below throw.
            var imageAll = GetWPFImageSource(Config.Button?.Normal, "c3_bigbutton.png");
            var imageOver = GetWPFImageSource(Config.Button?.Over, "c3_bigbutton_over.png");
            var imageDown = GetWPFImageSource(Config.Button?.Down, "c3_bigbutton_down.png");
            // Over and Down states reuse the normal image when their files are missing, yet are
            // cropped with its sizes, so all three should share dimensions.
            if (imageOver == null) imageOver = imageAll;
            if (imageDown == null) imageDown = imageAll;
            int marginWidth = 5;
            int marginRight = 5;
            int height = imageAll.PixelHeight;
            // Nine-slice-style split into a 5px left cap, a stretchable middle and a 5px right
            // cap; e.g. a 60px wide image gives a middle of 50 starting at x = 5 and a right cap
            // at x = 55.
            int middleWidth = Math.Max(0, imageAll.PixelWidth - marginWidth - marginRight);
            resources["L2ButtonImage0"] = new CroppedBitmap(
                    imageAll, new Int32Rect(0, 0, marginWidth, height));
            resources["L2ButtonImage1"] = new CroppedBitmap
                (imageAll, new Int32Rect(marginWidth, 0, middleWidth, height));
            resources["L2ButtonImage2"] = new CroppedBitmap
                (imageAll, new Int32Rect(middleWidth + marginWidth, 0, marginRight, height));
            resources["L2ButtonImageOver0"] = new CroppedBitmap
                (imageOver, new Int32Rect(0, 0, marginWidth, height));
            resources["L2ButtonImageOver1"] = new CroppedBitmap
                (imageOver, new Int32Rect(marginWidth, 0, middleWidth, height));
            resources["L2ButtonImageOver2"] = new CroppedBitmap
                (imageOver, new Int32Rect(middleWidth + marginWidth, 0, marginRight, height));
            resources["L2ButtonImageDown0"] = new CroppedBitmap
                (imageDown, new Int32Rect(0, 0, marginWidth, height));
            resources["L2ButtonImageDown1"] = new CroppedBitmap
                (imageDown, new Int32Rect(marginWidth, 0, middleWidth, height));
            resources["L2ButtonImageDown2"] = new CroppedBitmap
                (imageDown, new Int32Rect(middleWidth + marginWidth, 0, marginRight, height));
        }

        public static void ApplyConfig(System.Windows.Controls.Control control,
            TextStyleSkinConfig cfg, TextStyleSkinConfig baseCfg)
        {
            // With no own style the base style is used alone; baseCfg must not be null, since it
            // is read in every fallback.
            if (cfg == null)
                cfg = baseCfg;
            control.FontFamily = new System.Windows.Media.FontFamily(
                cfg.FontFamily ?? baseCfg.FontFamily ?? "Microsoft Sans Serif");
            control.FontSize = cfg.FontSize ?? baseCfg.FontSize ?? 11;
            // NaN is the WPF value for automatic line height.
            System.Windows.Controls.TextBlock.SetLineHeight(control, cfg.LineHeight ?? baseCfg.LineHeight ?? double.NaN);
            switch (cfg.RenderingMode ?? baseCfg.RenderingMode ?? SkinTextRenderingMode.Normal)
            {
                case SkinTextRenderingMode.Aliased:
                    System.Windows.Media.TextOptions.SetTextRenderingMode(
                        control, System.Windows.Media.TextRenderingMode.Aliased);
                    // A resource reference lets the formatting mode follow a later change to
                    // "L2TextFormattingMode"; the Smooth modes instead fix it to Ideal.
                    control.SetResourceReference(TextOptions.TextFormattingModeProperty, "L2TextFormattingMode");
                    System.Windows.Media.RenderOptions.SetClearTypeHint(control, System.Windows.Media.ClearTypeHint.Auto);
                    break;
                // Unknown values render the same as Normal.
                default:
                case SkinTextRenderingMode.Normal:
                    System.Windows.Media.TextOptions.SetTextRenderingMode(
                        control, System.Windows.Media.TextRenderingMode.Grayscale);
                    control.SetResourceReference(TextOptions.TextFormattingModeProperty, "L2TextFormattingMode");
                    System.Windows.Media.RenderOptions.SetClearTypeHint(control, System.Windows.Media.ClearTypeHint.Auto);
                    break;
                case SkinTextRenderingMode.Smooth:
                    System.Windows.Media.TextOptions.SetTextRenderingMode(
                        control, System.Windows.Media.TextRenderingMode.Grayscale);
                    System.Windows.Media.TextOptions.SetTextFormattingMode(
                        control, System.Windows.Media.TextFormattingMode.Ideal);
                    System.Windows.Media.RenderOptions.SetClearTypeHint(control, System.Windows.Media.ClearTypeHint.Auto);
                    break;
                case SkinTextRenderingMode.ClearType:
                    System.Windows.Media.TextOptions.SetTextRenderingMode(
                        control, System.Windows.Media.TextRenderingMode.ClearType);
                    control.SetResourceReference(TextOptions.TextFormattingModeProperty, "L2TextFormattingMode");
                    System.Windows.Media.RenderOptions.SetClearTypeHint(control, System.Windows.Media.ClearTypeHint.Enabled);
                    break;
                case SkinTextRenderingMode.SmoothClearType:
                    System.Windows.Media.TextOptions.SetTextRenderingMode(
                        control, System.Windows.Media.TextRenderingMode.ClearType);
                    System.Windows.Media.TextOptions.SetTextFormattingMode(
                        control, System.Windows.Media.TextFormattingMode.Ideal);
                    System.Windows.Media.RenderOptions.SetClearTypeHint(control, System.Windows.Media.ClearTypeHint.Enabled);
                    break;
            }
            // Opacities up to 0.001 count as no shadow and clear any earlier effect.
            if ((cfg.ShadowOpacity ?? baseCfg.ShadowOpacity ?? 0) > 0.001)
            {
                control.Effect = new System.Windows.Media.Effects.DropShadowEffect()
                {
                    RenderingBias = System.Windows.Media.Effects.RenderingBias.Quality,
                    Color = System.Windows.Media.Colors.Black,
                    Direction = 315.0,
                    ShadowDepth = 2.0,
                    Opacity = cfg.ShadowOpacity ?? baseCfg.ShadowOpacity ?? 0,
                    BlurRadius = 0
                };
            }
            else
            {
                control.Effect = null;
            }
        }

        // First selected skin.
        private static string startedWithSkin = "";
    }
}
