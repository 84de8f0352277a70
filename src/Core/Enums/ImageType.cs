namespace Informer.Online.Core.Enums
{
    /// <summary>
    /// Tells ImageCache.Get which kind of entry its key names.
    /// </summary>
    public enum ImageType
    {
        Skill,
        Image
    }
}
