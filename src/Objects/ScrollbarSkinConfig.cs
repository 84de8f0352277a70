namespace Informer.Online.Objects
{
    /// <summary>
    /// The width and the image files of a vertical scroll bar.
    /// </summary>
    public class ScrollbarSkinConfig
    {
        public int Width { get; set; }
        public string TopArrowBackgroundImage { get; set; }
        public string BottomArrowBackgroundImage { get; set; }
        public string BackgroundImage { get; set; }
        public string TopArrowImage { get; set; }
        public string BottomArrowImage { get; set; }
        /// <summary>
        /// The slider is drawn from separate pieces: top, bottom, their spans and a centre.
        /// </summary>
        public string SliderTopImage { get; set; }
        public string SliderBottomImage { get; set; }
        public string SliderTopSpanImage { get; set; }
        public string SliderBottomSpanImage { get; set; }
        public string SliderCenterImage { get; set; }
    }
}
