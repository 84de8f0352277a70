using System.Drawing;

namespace Informer.Common.Classes
{
    public class Skill
    {
        private readonly ImageStorage images;

        public Skill(ImageStorage images, string iconName)
        {
            this.images = images;
            IconName = iconName;
        }

        public string IconName { get; }

        /// <summary>
        /// The skill's icon from the image storage, or null when it has none.
        /// </summary>
        public Image GetImage()
        {
            return string.IsNullOrEmpty(IconName) ? null : images.GetImage(IconName);
        }
    }
}
