using System;
using System.Collections.Generic;
using System.Linq;

namespace Informer.Online.Classes
{
    /// <summary>
    /// The draw commands of one game client. The program adds them; the overlay's renderer takes
    /// them once a frame, maybe from another thread.
    /// </summary>
    public class RenderQueue
    {
        private readonly List<DrawSpriteCommand> frameCommands = new List<DrawSpriteCommand>();
        private readonly List<(DrawSpriteCommand Command, DateTimeOffset Until)> persistentCommands
            = new List<(DrawSpriteCommand, DateTimeOffset)>();

        public OverlayTextureManager TextureManager => OverlayTextureManager.Instance;

        /// <summary>
        /// Draws the command in the next frame only.
        /// </summary>
        public void AddCommand(DrawSpriteCommand command)
        {
            lock (frameCommands)
                frameCommands.Add(command);
        }

        /// <summary>
        /// Draws the command in every frame until its lifetime is over.
        /// </summary>
        public void AddPersistentCommand(DrawSpriteCommand command, TimeSpan lifetime)
        {
            lock (frameCommands)
                persistentCommands.Add((command, DateTimeOffset.Now + lifetime));
        }

        /// <summary>
        /// For the renderer: the commands added for this frame, which are given out once, followed
        /// by the persistent commands whose lifetime has not ended; ended ones are dropped.
        /// </summary>
        public List<DrawSpriteCommand> TakeCommands()
        {
            lock (frameCommands)
            {
                var now = DateTimeOffset.Now;
                persistentCommands.RemoveAll(p => p.Until <= now);
                var commands = frameCommands.Concat(persistentCommands.Select(p => p.Command)).ToList();
                frameCommands.Clear();
                return commands;
            }
        }
    }
}
