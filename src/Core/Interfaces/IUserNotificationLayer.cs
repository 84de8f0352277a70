using System;

namespace Informer.Online.Core.Interfaces
{
    /// <summary>
    /// Short notices shown over the game.
    /// </summary>
    public interface IUserNotificationLayer
    {
        void DrawToOverlay();
        void DisplayShortMessage(string text);
        void DisplayShortMessage(string text, uint color, TimeSpan duration);
    }
}
