namespace Informer.Common.Tables
{
    /// <summary>
    /// A game client version.
    /// </summary>
    public class LineageVersions
    {
        /// <summary>
        /// The version's key: the name of its DB folder and of its autoskin.ini entry.
        /// </summary>
        public string Code { get; set; }
    }
}
