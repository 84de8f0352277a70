using System.Collections.Generic;
using Informer.Common.Classes;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Core.Enums;
using Informer.Online.Forms.Classes;
using Informer.Online.Forms.Interfaces;

namespace Informer.Online.Tests
{
    /// <summary>
    /// A host window that records what the library asks of it.
    /// </summary>
    internal class TestHostWindow : IHostWindow
    {
        /// <summary>
        /// Without parameters the window is visible as normal, so a close that clears
        /// VisibleAsNormal can be seen.
        /// </summary>
        public TestHostWindow(string name, HostShowParameters parameters = null)
        {
            HostName = name;
            Parameters = parameters ?? new HostShowParameters { VisibleAsNormal = true };
        }

        /// <summary>
        /// Calls keeps the names of the recorded methods in call order; Received keeps the objects
        /// sent to the hosted control.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();
        public List<object> Received { get; } = new List<object>();

        public void Close() => Calls.Add("Close");
        public void SendToHostedControl(object obj)
        {
            Calls.Add("SendToHostedControl");
            Received.Add(obj);
        }
        public void UpdateSettings() => Calls.Add("UpdateSettings");
        /// <summary>
        /// Records only the call; the process and the flag are ignored.
        /// </summary>
        public void SetRelativePositionWindow(GameProcessInfo process, bool LoadSizeFromConfig = false) => Calls.Add("SetRelativePositionWindow");

        /// <summary>
        /// The property cannot be replaced, but the controller changes fields on this same object.
        /// </summary>
        public HostShowParameters Parameters { get; }
        public string HostName { get; }

        /// <summary>
        /// The remaining members record nothing; drawing to the overlay and hidden mouse actions
        /// report false.
        /// </summary>
        public void Show() { }
        public void Activate() { }
        public bool Visible { get; set; }
        public bool TopMost { get; set; }
        public bool ShowCaption { get; set; }
        public bool Movable { get; set; }
        public bool Sizeble { get; set; }
        public bool TransparentContentBackground { get; set; }
        public string Text { set { } }
        public bool IsClientSupportDrawToOverlay => false;
        public bool RequereRefreshDrawOverlay { get; set; }
        public bool ProcessHiddenMouseAction(GameProcessInfo process, MouseButtonState leftButtonPressed, bool rightButtonPressed, int x, int y) => false;
        public void ProcessEvents() { }
        public bool ClientDrawToOverlay(RenderQueue renderQueue, int oWidth, int oHeight, bool forceRedraw) => false;
        public IEnumerable<SimpleRect> GetActiveZones() => new SimpleRect[0];
        public SimpleRect GetRect() => new SimpleRect();
        public void SetRect(GameProcessInfo process, SimpleRect r) { }
        public bool SupportsDrawToTexture => false;
        public void StartVisualTransition() { }
        public int DecorWidth => 0;
        public int DecorHeight => 0;
    }
}
