using System;
using Informer.Online.Classes;

namespace Informer.Online.Forms.Interfaces
{
    [Obsolete("Всеми свойствами скина управляет хост-окно")]
    public interface ISkinedHostWindow : IHostWindow
    {
        /// <summary>
        /// Colours are hex strings that are parsed elsewhere.
        /// </summary>
        string OuterBorderColorHex{ get; set; }
        string InnerBorderColorHex { get; set; }
        string BackgroundColorHex { get; set; }
    }
}
