using Informer.Online.Classes;
using Informer.Online.Forms.Classes;

namespace Informer.Online.Forms.Interfaces
{
    public interface ISkinableControl
    {
        /// <summary>
        /// Applies the given skin to the control.
        /// </summary>
        void SetSkin(Skin skin);
    }


}
