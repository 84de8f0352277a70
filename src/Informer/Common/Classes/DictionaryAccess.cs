using System.Collections.Generic;
using Informer.Common.Tables;

namespace Informer.Common.Classes
{
    /// <summary>
    /// The game data of one client version.
    /// </summary>
    public class DictionaryAccess
    {
        /// <summary>
        /// Added to localized file names, such as "_ru"; "" for the plain ones.
        /// </summary>
        public string LocaleSuffics { get; set; } = "";
        public LineageVersions Version { get; set; }
        public ImageStorage ImageStorage { get; set; }
        public Dictionary<string, Skill> Skills { get; } = new Dictionary<string, Skill>();
    }
}
