namespace Informer.Common.Interfaces
{
    /// <summary>
    /// A hosted control whose size the host window may not change.
    /// </summary>
    public interface IFixedSizeControl
    {
        int FixedWidth { get; }
        int FixedHeight { get; }
    }
}
