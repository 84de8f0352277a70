namespace Informer.Online.Core.Enums
{
    /// <summary>
    /// Numbered as System.Windows.Input.MouseButton, which WPFHelper.Convert casts it to.
    /// </summary>
    public enum MouseButton
    {
        Left = 0,
        Middle = 1,
        Right = 2,
        XButton1 = 3,
        XButton2 = 4
    }
}
