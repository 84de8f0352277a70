using System.Collections.Generic;

namespace Informer.Online.Objects
{
    /// <summary>
    /// Appearance settings; the named window entries cover the built-in windows, while
    /// CustomWindows maps any other window key to its own skin.
    /// </summary>
    public class SkinConfig
    {
        public string BackgroundColorHex { get; set; }
        public ScrollbarSkinConfig VerticalScrollBar { get; set; }
        public WindowSkinConfig Window { get; set; }
        public ButtonSkinConfig Button { get; set; }
        public WindowSkinConfig SystemMessages { get; set; }
        public WindowSkinConfig Statistics { get; set; }
        public WindowSkinConfig KnowledgeBase { get; set; }
        public Dictionary<string, WindowSkinConfig> CustomWindows { get; set; }
    }
}
