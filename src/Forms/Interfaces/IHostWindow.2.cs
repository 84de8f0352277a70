using System.Collections.Generic;
using System.Windows.Forms;
using Informer.Classes;
using Informer.Online.Classes;
using Informer.Online.Classes.WinApi;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Forms.Classes;
using Informer.Common.Classes;
using Informer.Online.Forms.Enums;

namespace Informer.Online.Forms.Interfaces
{
    /// <summary>
    /// The window that hosts an overlay control. Parameters decides whether GetMovableArea uses the
    /// desktop work area or the game client. ProcessHiddenMouseAction passes mouse input in
    /// game-client terms to windows that are not hit-tested natively. ClientDrawToOverlay renders
    /// into the render queue, and forceRedraw skips any no-change shortcut the host takes.
    /// DecorWidth and DecorHeight give the size of the frame around the content.
    /// </summary>
    public interface IHostWindow
    {
        void Close();
        void Show();
        void Activate();
        bool Visible { get; set; }
        bool TopMost { get; set; }
        bool ShowCaption { get; set; }
        bool Movable { get; set; }
        bool Sizeble { get; set; }
        HostShowParameters Parameters { get; }
        bool TransparentContentBackground { get; set; }
        string Text { set; }
        string HostName { get; }
        bool IsClientSupportDrawToOverlay { get; }
        bool RequereRefreshDrawOverlay { get; set; }
        bool ProcessHiddenMouseAction(GameProcessInfo process, MouseButtonState leftButtonPressed,
            bool rightButtonPressed, int x, int y);
        void SendToHostedControl(object obj);
        void UpdateSettings();
        void ProcessEvents();
        void SetRelativePositionWindow(GameProcessInfo process, bool LoadSizeFromConfig = false);
        bool ClientDrawToOverlay(RenderQueue renderQueue, int oWidth, int oHeight, bool forceRedraw);
        IEnumerable<SimpleRect> GetActiveZones();
        SimpleRect GetRect();
        void SetRect(GameProcessInfo process, SimpleRect r);
        bool SupportsDrawToTexture { get; }
        void StartVisualTransition();
        int DecorWidth { get; }
        int DecorHeight { get; }
        
        
    }
}
