using Informer.Classes;
using Informer.Common.Classes;
using Informer.Common.Tables;
using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Core.Interfaces;

namespace Informer.Online.Core.Classes
{
    /// <summary>
    /// One attached game client, filled by whoever attaches it.
    /// </summary>
    public class GameProcessInfo
    {
        public uint ProcessId { get; set; }
        public IniFile ClientConfig { get; set; }
        public IniFile BaseConfig { get; set; }
        public bool SkinAutoSelect { get; set; }
        public LineageVersions Version => Dictionary.Version;
        public DictionaryAccess Dictionary { get; set; }
        public int ClientAreaWidth { get; set; }
        public int ClientAreaHeight { get; set; }

        /// <summary>
        /// The screen position of the client area's top-left corner.
        /// </summary>
        public POINT WorkingAreaLocation { get; set; }

        public IOverlayManager Overlay { get; set; }
        public RenderQueue RenderQueue { get; set; } = new RenderQueue();
        public SharedBlocks SharedBlocks { get; set; }
        public ZOrder ZOrder { get; } = new ZOrder();
    }
}
