using System.Runtime.InteropServices;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
    /// <summary>
    /// Specifies information about the icon that represents a particular IMapMarker object
    /// </summary>
    [ComVisible(true)]
    public class MapIcon
    {
        /// <summary>
        /// All fields are set only in the constructor, so an icon's values cannot change after it
        /// is created.
        /// </summary>
        private string imageUrl;
        private Size imageSize;
        private Point imageAnchor;
        private string shadowUrl;
        private Size shadowSize;

        /// <summary>
        /// Creates a new icon from the specified images, with an anchor located at the bottom middle of the icon (standard)
        /// </summary>
        /// <param name="imageUrl">The URL to the image file for the icon</param>
        /// <param name="imageSize">The size of the icon image</param>
        public MapIcon(string imageUrl, Size imageSize) : this(imageUrl, imageSize, new Point(imageSize.Width / 2, imageSize.Height)) {
        }

        /// <summary>
        /// Creates a new icon from the specified images, with a specified icon anchor point in reference to the overlay's location
        /// </summary>
        /// <param name="imageUrl">The URL to the image file for the icon</param>
        /// <param name="imageSize">The size of the icon image</param>
        /// <param name="imageAnchor">An icon coordinate that is anchored to the overlay's location</param>
        public MapIcon(string imageUrl, Size imageSize, Point imageAnchor) : this(imageUrl, imageSize, imageAnchor, null, Size.Empty) {
        }

        /// <summary>
        /// Creates a new icon from the specified images, with a specified icon anchor point in reference to the overlay's location
        /// </summary>
        /// <param name="imageUrl">The URL to the image file for the icon</param>
        /// <param name="imageSize">The size of the icon image</param>
        /// <param name="imageAnchor">An icon coordinate that is anchored to the overlay's location</param>
        /// <param name="shadowUrl">The URL to the shadow image for the icon</param>
        /// <param name="shadowSize">The size of the shadow icon image</param>
        public MapIcon(string imageUrl, Size imageSize, Point imageAnchor, string shadowUrl, Size shadowSize) {
            // A null URL is stored as an empty string, so ImageUrl and ShadowUrl never return
            // null.
            if (imageUrl == null) {
                imageUrl = "";
            }
            if (shadowUrl == null) {
                shadowUrl = "";
            }
            this.imageUrl = imageUrl;
            this.imageSize = imageSize;
            // The anchor is in image pixel coordinates measured from the image's top-left corner,
            // and is not checked against imageSize.
            this.imageAnchor = imageAnchor;
            this.shadowUrl = shadowUrl;
            this.shadowSize = shadowSize;
        }

        /// <summary>
        /// Gets the URL to the image file for the icon
        /// </summary>
        public string ImageUrl {
            get { return imageUrl; }
        }

        /// <summary>
        /// Gets the size of the icon image
        /// </summary>
        public Size ImageSize {
            get { return imageSize; }
        }

        /// <summary>
        /// Gets the width of the icon image
        /// </summary>
        public int ImageWidth {
            get { return imageSize.Width; }
        }

        /// <summary>
        /// Gets the height of the icon image
        /// </summary>
        public int ImageHeight {
            get { return imageSize.Height; }
        }

        /// <summary>
        /// Gets the offset of the icon's anchor
        /// </summary>
        public Point ImageAnchorPoint {
            get { return imageAnchor; }
        }

        /// <summary>
        /// Gets the horizontal offset of the icon's anchor
        /// </summary>
        public int ImageAnchorX {
            get { return imageAnchor.X; }
        }

        /// <summary>
        /// Gets the vertical offset of the icon’s anchor
        /// </summary>
        public int ImageAnchorY {
            get { return imageAnchor.Y; }
        }

        /// <summary>
        /// Gets the URL to the shadow image for the icon
        /// </summary>
        public string ShadowUrl {
            get { return shadowUrl; }
        }

        /// <summary>
        /// Gets the size of the shadow icon image
        /// </summary>
        public Size ShadowSize {
            get { return shadowSize; }
        }

        /// <summary>
        /// Gets the width of the shadow icon image
        /// </summary>
        public int ShadowWidth {
            get { return shadowSize.Width; }
        }

        /// <summary>
        /// Gets the height of the shadow icon image
        /// </summary>
        public int ShadowHeight {
            get { return shadowSize.Height; }
        }
    }
}
