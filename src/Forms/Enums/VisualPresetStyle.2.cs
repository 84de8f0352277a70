using System.Windows;

namespace Informer.Online.Forms.Enums {
    /// <summary>
    /// No member has the value 0, so default(VisualPresetStyle) is not a named style.
    /// </summary>
    public enum VisualPresetStyle {
        PositionDefault = 1,
        WindowStyle = 11,
        MinimalWindowStyle = 12, 
        Optimal = 21,
        HUD = 31
    }
}
