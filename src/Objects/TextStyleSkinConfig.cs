namespace Informer.Online.Objects
{
    /// <summary>
    /// A text style; a value left out is taken from a base style.
    /// </summary>
    public class TextStyleSkinConfig
    {
        public string FontFamily { get; set; }
        public double? FontSize { get; set; }
        public double? LineHeight { get; set; }
        public SkinTextRenderingMode? RenderingMode { get; set; }
        public double? ShadowOpacity { get; set; }
    }
}
