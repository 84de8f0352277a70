namespace Informer.Online.Classes
{
    /// <summary>
    /// Makes the textures that the program draws into.
    /// </summary>
    public class OverlayTextureManager
    {
        public static OverlayTextureManager Instance { get; } = new OverlayTextureManager();

        public OverlayTexture CreateTexture()
        {
            return new OverlayTexture();
        }

        public ITextureFragment AllocateFragment(int width, int height)
        {
            return new OverlayTexture { Width = width, Height = height };
        }
    }
}
