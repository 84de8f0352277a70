using System.Drawing;
using System.IO;

namespace Informer.Common.Classes
{
    /// <summary>
    /// Images kept as files in one folder.
    /// </summary>
    public class ImageStorage
    {
        private readonly string folder;

        public ImageStorage(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// A blank placeholder for images that are missing.
        /// </summary>
        public Image DefaultImage { get; } = new Bitmap(32, 32);

        /// <summary>
        /// Loads the named file; ".png" is added to a name without an extension. Gives
        /// defaultImage when there is no such file.
        /// </summary>
        public Image GetImage(string name, Image defaultImage = null)
        {
            if (!Path.HasExtension(name))
                name += ".png";
            var path = Path.Combine(folder, name);
            return File.Exists(path) ? Image.FromFile(path) : defaultImage;
        }
    }
}
