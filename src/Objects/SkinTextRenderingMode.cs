namespace Informer.Online.Objects
{
    public enum SkinTextRenderingMode
    {
        Normal = 0,
        Aliased = 1,
        Smooth = 2,
        ClearType = 3,
        SmoothClearType = 4,
        /// <summary>
        /// Pixelated has the same value as Aliased, so the two cannot be told apart and ToString of
        /// 1 may print either name.
        /// </summary>
        Pixelated = 1
    }
}
