namespace Informer.Online.Core.Enums
{
    /// <summary>
    /// The kind of a record in the game's shared memory block.
    /// </summary>
    public enum GDIDataType : byte
    {
        MouseState
    }
}
