namespace Informer.Online.Objects
{
    /// <summary>
    /// The image files of a button's normal, hovered and pressed looks.
    /// </summary>
    public class ButtonSkinConfig
    {
        public string Normal { get; set; }
        public string Over { get; set; }
        public string Down { get; set; }
    }
}
