using Informer.Common.Classes;
using Informer.Online.Core.Classes;
using System.Collections.Generic;
using System.Windows.Input;

namespace Informer.Online.Forms.Interfaces
{
    /// <summary>
    /// Интерфейс обработки мыши.
    /// Для объекта не рекомендуется использовать TopMost
    /// чтобы события происходили в объекте, а не форма выходила вперед
    /// Используйте режим предпочтительного отображения "HUD"
    /// </summary>
    public interface IProcessHiddenMouseEvents
    {
        /// <summary>
        /// Each button callback receives the active zone that was hit, as returned by
        /// GetActiveZones, along with the cursor position. Down, Up, Clicked and DblClicked arrive
        /// as separate events, so a click may also raise Down and Up.
        /// </summary>
        void OnButtonDown(GameProcessInfo process, SimpleRect activeZone, int x, int y, MouseButton button);
        void OnButtonUp(GameProcessInfo process, SimpleRect activeZone, int x, int y, MouseButton button);
        void OnButtonClicked(GameProcessInfo process, SimpleRect activeZone, int x, int y, MouseButton button);
        void OnButtonDblClicked(GameProcessInfo process, SimpleRect activeZone, int x, int y, MouseButton button);
        /// <summary>
        /// Called on every move, whether or not the cursor is over a zone.
        /// </summary>
        void OnMouseMove(GameProcessInfo process, int x, int y);
        /// <summary>
        /// Hover and Leave receive every zone under the cursor, so zones that overlap each receive
        /// the event.
        /// </summary>
        void OnMouseHover(GameProcessInfo process, IEnumerable<SimpleRect> activeZones, int x, int y);
        void OnMouseLeave(GameProcessInfo process, IEnumerable<SimpleRect> activeZones, int x, int y);
        
        /// <summary>
        /// Takes absolute coordinates and returns the zones hit there. An empty result means the
        /// point belongs to no zone of this object.
        /// </summary>
        IEnumerable<SimpleRect> GetActiveZones(int x_Absolute, int y_Absolute);
    }
}
