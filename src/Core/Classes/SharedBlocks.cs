using System.IO.MemoryMappedFiles;

namespace Informer.Online.Core.Classes
{
    /// <summary>
    /// The memory that the program shares with the game client.
    /// </summary>
    public class SharedBlocks
    {
        /// <summary>
        /// A view of the game's shared block, which holds records such as the mouse state.
        /// </summary>
        public MemoryMappedViewAccessor ExternalFileMap { get; set; }
    }
}
