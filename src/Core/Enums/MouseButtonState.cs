namespace Informer.Online.Core.Enums
{
    /// <summary>
    /// The left button's state in the game's mouse record (its first byte). Each state has two
    /// names.
    /// </summary>
    public enum MouseButtonState : byte
    {
        NONE = 0,
        Released = NONE,
        JUST_PRESSED = 1,
        Pressed1 = JUST_PRESSED,
        STILL_PRESSED = 2,
        Pressed2 = STILL_PRESSED
    }
}
