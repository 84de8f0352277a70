using System.Windows.Controls;

namespace Informer.Online.Forms.Controls
{
    /// <summary>
    /// A text box that takes overlay mouse input: BasicWindowFunctions.GetRectsForControl gives
    /// it an active zone.
    /// </summary>
    public class InfoTextBox : TextBox
    {
    }
}
