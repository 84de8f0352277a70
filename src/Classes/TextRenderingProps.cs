using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Informer.Online.Classes {
    public class TextRenderingProps {
        public string FontFamily { get; set; }
        public double? FontSize { get; set; }
        public FontWeight? FontWeight { get; set; }
        public FontStyle? FontStyle { get; set; }
        public Color? Color { get; set; }
        public Color? OutlineColor { get; set; }
        public double? OutlineThickness { get; set; }
        public bool? DropShadow { get; set; }
        public Color? ShadowColor { get; set; }
        public double? ShadowDirection { get; set; }
        public double? ShadowDepth { get; set; }
        public double? ShadowBlurRadius { get; set; }
        public GradientBrushProps GradientFill { get; set; }
    }

    public class GradientBrushProps {
        public Point? Start { get; set; }
        public Point? End { get; set; }
        public Color[] Colors { get; set; }
        public double[] Stops { get; set; }
    }

    public class GradientBrushFactory {
        public Point Start { get; set; }
        public Point End { get; set; }
        public Color[] Colors { get; set; }
        public double[] Stops { get; set; }

        /// <summary>
        /// Null props leave everything unchanged; arrays are cloned so later edits to props do not
        /// alter this factory.
        /// </summary>
        public void Apply(GradientBrushProps props) {
            if (props != null) {
                Start = props.Start ?? Start;
                End = props.End ?? End;
                if (props.Colors != null) {
                    Colors = props.Colors.Clone() as Color[];
                }
                if (props.Stops != null) {
                    Stops = props.Stops.Clone() as double[];
                }
            }
        }

        /// <summary>
        /// Returns null until both Colors and Stops are set; Zip pairs them up to the shorter
        /// array, dropping extras.
        /// </summary>
        public Brush CreateBrush() {
            if (Colors == null || Stops == null) {
                return null;
            }
            var stopCollection = new GradientStopCollection(Colors.Zip(Stops, (c, s) => new GradientStop(c, s)));
            return new LinearGradientBrush(stopCollection, Start, End);
        }
    }


    /// <summary>
    /// Renders text with some extra decorations such as gradient fill, shadow etc.
    /// </summary>
    public class OverlayTextRenderer {
        public string FontFamily { get; set; } = "Arial";
        public double FontSize { get; set; } = 18;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;

        public Color Color { get; set; } = Colors.White;
        public Color OutlineColor { get; set; } = Colors.Black;
        public double OutlineThickness { get; set; }

        public bool DropShadow { get; set; }
        public Color ShadowColor { get; set; } = Colors.Black;
        public double ShadowDirection { get; set; } = 315;
        public double ShadowDepth { get; set; } = 2;
        public double ShadowBlurRadius { get; set; } = 3;

        public OverlayTextureManager TextureManager { get; }

        public GradientBrushFactory GradientFill { get; set; }

        public OverlayTextRenderer(OverlayTextureManager tm) {
            TextureManager = tm;
        }

        /// <summary>
        /// Next(255) excludes 255, so each channel ranges 0..254.
        /// </summary>
        public void RandomizeColor(Random rnd) {
            this.Color = Color.FromRgb((byte)rnd.Next(255), (byte)rnd.Next(255), (byte)rnd.Next(255));
        }

        /// <summary>
        /// Null fields keep their current value; a gradient is only created or changed when one is
        /// supplied, never removed.
        /// </summary>
        public void Apply(TextRenderingProps template) {
            FontFamily = template.FontFamily ?? FontFamily;
            FontSize = template.FontSize ?? FontSize;
            FontWeight = template.FontWeight ?? FontWeight;
            FontStyle = template.FontStyle ?? FontStyle;
            Color = template.Color ?? Color;
            OutlineColor = template.OutlineColor ?? OutlineColor;
            OutlineThickness = template.OutlineThickness ?? OutlineThickness;
            DropShadow = template.DropShadow ?? DropShadow;
            ShadowColor = template.ShadowColor ?? ShadowColor;
            ShadowDirection = template.ShadowDirection ?? ShadowDirection;
            ShadowDepth = template.ShadowDepth ?? ShadowDepth;
            ShadowBlurRadius = template.ShadowBlurRadius ?? ShadowBlurRadius;
            if (template.GradientFill != null) {
                if (GradientFill == null) {
                    GradientFill = new GradientBrushFactory();
                }
                GradientFill.Apply(template.GradientFill);
            }
        }

        /// <summary>
        /// Convert a piece of text into a texture
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public ITextureFragment RenderText(string text) {


            // Callers must filter out blank text; Produce does so before calling.
            if (string.IsNullOrWhiteSpace(text)) {
                throw new ArgumentException($"RenderText: text is empty");
            }

            // A fixed culture keeps text shaping independent of the machine's locale.
            FormattedText ft = new FormattedText(text, new System.Globalization.CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily(FontFamily), FontStyle, FontWeight, FontStretches.Normal), FontSize, Brushes.Black, 1);

            Geometry fg = ft.BuildGeometry(new Point(0, 0));

            Brush fillBrush = new SolidColorBrush(Color);
            Brush outlineBrush = new SolidColorBrush(OutlineColor);
            // Zero or negative thickness draws no outline, and the bounds then exclude any stroke.
            Pen outlinePen = OutlineThickness > 0 ? new Pen(outlineBrush, OutlineThickness) : null;

            if (GradientFill != null) {
                fillBrush = GradientFill.CreateBrush() ?? fillBrush;
            }

            // Bounds include the outline pen so the stroke is not clipped at the texture edge.
            Rect bounds = fg.GetRenderBounds(outlinePen);

            DrawingVisual visual = new DrawingVisual();

            if(DropShadow) {
                Rect shadowRect = bounds;
                // Direction is mirrored because WPF shadow angles run counter-clockwise while
                // screen Y points down; 315 offsets the shadow right and downward.
                double rad = (360 - ShadowDirection) * Math.PI / 180;
                shadowRect.Offset(Math.Cos(rad) * ShadowDepth, Math.Sin(rad) * ShadowDepth);
                // Blur padding is capped at half the smaller text dimension so thin text does not
                // get an oversized margin.
                double bl = Math.Min(ShadowBlurRadius, Math.Min(bounds.Width, bounds.Height) / 2);
                shadowRect.Inflate(bl, bl);
                bounds.Union(shadowRect);

                visual.Effect = new System.Windows.Media.Effects.DropShadowEffect {
                    Opacity = ShadowColor.A/255.0,
                    BlurRadius = ShadowBlurRadius,
                    Color = ShadowColor,
                    ShadowDepth = ShadowDepth,
                    Direction = ShadowDirection
                };
            }

            // Floor and ceiling round outward to whole pixels so no partially covered pixel is cut
            // off.
            Int32Rect renderBounds = new Int32Rect {
                X = (int)Math.Floor(bounds.X),
                Y = (int)Math.Floor(bounds.Y),
            };
            renderBounds.Width = (int)Math.Ceiling(bounds.Right) - renderBounds.X;
            renderBounds.Height = (int)Math.Ceiling(bounds.Bottom) - renderBounds.Y;

            DrawingContext dc = visual.RenderOpen();
            // The translation moves the bounds' top-left, which may be negative, to the bitmap
            // origin.
            dc.PushTransform(new TranslateTransform(-renderBounds.X, -renderBounds.Y));
            dc.DrawGeometry(fillBrush, outlinePen, fg);
            dc.Close();

            // it's ideal to render text at 96 DPI because WPF does not support mipmapping for bitmap sources, and textures are expected to be uploaded to GPU as is without mips
            RenderTargetBitmap renderTarget = new RenderTargetBitmap(renderBounds.Width, renderBounds.Height, 96, 96, PixelFormats.Pbgra32);
            renderTarget.Render(visual);
            // The fragment matches the bitmap's pixel size exactly before the copy.
            var srv = TextureManager.AllocateFragment(renderTarget.PixelWidth, renderTarget.PixelHeight);
            srv.CopyFromBitmapSource(renderTarget);
            return srv;
        }

    }
}
