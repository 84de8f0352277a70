using System.Drawing.Imaging;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Xml.Serialization;
using HtmlRenderer;

namespace Informer.Online.Classes
{
    /// <summary>
    /// The members have explicit, non-contiguous values, so code that converts by number relies on
    /// these exact values.
    /// </summary>
    public enum FloatingMessageCategory
    {
        Unknown = 0,
        Damage = 1,
        Combat = 2,
        HealRecharge = 3,
        Acquisitions = 10,
        PetSummon = 20
    }
    /// <summary>
    /// Selects how floating messages move. Default is 0, which an unset value also takes.
    /// </summary>
    public enum FloatingMessageDynamics
    {
        Default = 0,
        L2Classic = 1
    }
}
