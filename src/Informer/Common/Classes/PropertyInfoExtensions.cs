using System.ComponentModel;
using System.Reflection;

namespace Informer.Common.Classes
{
    /// <summary>
    /// Reads the attributes that decide how a record's property shows as a table column.
    /// </summary>
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// The text of the property's DisplayName attribute, else the property's name.
        /// </summary>
        public static string GetAttributeDisplayName(this PropertyInfo property)
        {
            return property.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? property.Name;
        }

        /// <summary>
        /// True when the property is marked ViewSkipField and so gets no column.
        /// </summary>
        public static bool GetAttributeViewSkipField(this PropertyInfo property)
        {
            return property.IsDefined(typeof(ViewSkipFieldAttribute));
        }
    }
}
