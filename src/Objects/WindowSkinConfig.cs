namespace Informer.Online.Objects
{
    /// <summary>
    /// The skin of one window. BasedOn names another window entry whose values fill the ones left
    /// out here.
    /// </summary>
    public class WindowSkinConfig
    {
        public string BackgroundColorHex { get; set; }
        public string BasedOn { get; set; }
    }
}
