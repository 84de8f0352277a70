using System.Collections.Generic;
using Informer.Common.Classes;
using Informer.Online.Core.Enums;

namespace Informer.Online.Core.Interfaces
{
    /// <summary>
    /// Overlay mouse input of an element. GetLocalActiveZones gives its zones with the element
    /// placed at (dx, dy); every event names the Tag of the zone it concerns, and x, y are
    /// relative to the element.
    /// </summary>
    public interface IOverlayMouseHandler
    {
        IEnumerable<SimpleRect> GetLocalActiveZones(int dx, int dy);
        void OnMouseMove(IOverlayManager overlay, object tag, int x, int y);
        void OnMouseDown(IOverlayManager overlay, object tag, int x, int y, MouseButton button);
        void OnMouseUp(IOverlayManager overlay, object tag, int x, int y, MouseButton button);
        void OnClick(IOverlayManager overlay, object tag, MouseButton button);
        void OnDoubleClick(IOverlayManager overlay, object tag, MouseButton button);
        void OnMouseEnter(IOverlayManager overlay, object tag);
        void OnMouseLeave(IOverlayManager overlay, object tag);
    }
}
