using System;

namespace Informer.Common.Classes
{
    /// <summary>
    /// Marks a record property that a table view leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ViewSkipFieldAttribute : Attribute
    {
    }
}
