using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;


namespace DravoVanSoftware.Common.Visuals.Mapping {
    /// <summary>
    /// An IMapOverlay containing content about a location
    /// </summary>
    public class MapInfoBox : IMapOverlay {
        /// <summary>
        /// Location is never null-checked, so the Location setter fails if this field or the new
        /// value is null.
        /// </summary>
        private IGPSPoint location;
        private string caption = "";
        private string[] text = {};
        private string imageUrl = "";
        private bool visible = true;

        /// <summary>
        /// Creates a overlay with no caption or image
        /// </summary>
        /// <param name="location">Location of the info box</param>
        /// <param name="text">Text contents of the info box</param>
        public MapInfoBox(IGPSPoint location, string[] text) : this(location, "", text, "") { }

        /// <summary>
        /// Creates an overlay with the specified caption, text, and image
        /// </summary>
        /// <param name="location">Location of the info box</param>
        /// <param name="caption">Preceeds the textual contents of the info box</param>
        /// <param name="text">Text contents of the info box</param>
        /// <param name="imageUrl">The URL to an image shown with the text</param>
        public MapInfoBox(IGPSPoint location, string caption, string[] text, string imageUrl) {
            // Null caption, text and image are stored as empty values, so the properties never
            // return null and TextEqual can read Length without a null check.
            if (caption == null) {
                caption = "";
            }
            if (text == null) {
                text = new string[] { };
            }
            if (imageUrl == null) {
                imageUrl = "";
            }

            this.location = location;
            this.caption = caption;
            // The caller's array is kept without a copy, so changing its elements later changes
            // the content without raising ContentChanged.
            this.text = text;
            this.imageUrl = imageUrl;
        }

        /*
         * IMapOverlay interface event support - this allows the MapInfoBox to notify
         * any interested parties when its properties have been changed
         */
        public event EventHandler VisibleChanged;
        public event EventHandler LocationChanged;
        public event EventHandler ContentChanged;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event MouseEventHandler Click;

        /*
         * Methods that raise the mouse events of the info box
         */

        public void OnMouseEnter()
        {
            // Events are raised only when a handler is attached, because invoking a null delegate
            // would throw.
            if (MouseEnter != null)
            {
                MouseEnter(this, new EventArgs());
            }
        }

        public void OnMouseLeave()
        {
            if (MouseLeave != null)
            {
                MouseLeave(this, new EventArgs());
            }
        }

        public void OnClick(MouseEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Double-click, mouse-down and mouse-up have no matching event here, so these calls do
        /// nothing.
        /// </summary>
        public void OnDblClick(MouseEventArgs e)
        {
        }

        public void OnMouseDown(MouseEventArgs e)
        {
        }

        public void OnMouseUp(MouseEventArgs e)
        {
        }

        /*
         * Public MapInfoBox properties
         */

        /// <summary>
        /// Informs the map whether or not to show this IMapOverlay
        /// </summary>
        public bool Visible {
            get {
                return visible;
            }
            set {
                // VisibleChanged fires only when the value actually changes, so setting the same
                // value twice raises one event.
                if (visible != value) {
                    visible = value;
                    if (VisibleChanged != null) {
                        VisibleChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The location of the info box
        /// </summary>
        public IGPSPoint Location {
            get {
                return location;
            }
            set {
                // Points are compared by latitude and longitude, not by reference, so assigning a
                // new point at the same coordinates keeps the old object and raises no event.
                if (location.LatitudeDegrees != value.LatitudeDegrees || location.LongitudeDegrees != value.LongitudeDegrees) {
                    location = value;
                    if (LocationChanged != null) {
                        LocationChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The caption of the info box
        /// </summary>
        public string Caption {
            get {
                return caption;
            }
            set {
                if (value == null) {
                    value = "";
                }
                // Null is turned into an empty string before the comparison, so setting null on an
                // empty caption raises no event.
                if (caption != value) {
                    caption = value;
                    if (ContentChanged != null) {
                        ContentChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The text of the info box
        /// </summary>
        public string[] Text {
            get {
                return text;
            }
            set {
                if (value == null) {
                    value = new string[] { };
                }
                // Arrays are compared element by element, so a new array with the same lines
                // raises no event.
                if (!TextEqual(text, value)) {
                    text = value;
                    if (ContentChanged != null) {
                        ContentChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The image URL of the info box
        /// </summary>
        public string ImageUrl {
            get {
                return imageUrl;
            }
            set {
                if (value == null) {
                    value = "";
                }
                if (imageUrl != value) {
                    imageUrl = value;
                    if (ContentChanged != null) {
                        ContentChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Changes the caption, text, and image URL of the info box
        /// </summary>
        /// <param name="caption">The new caption</param>
        /// <param name="text">The new text contents</param>
        /// <param name="imageUrl">The new image URL</param>
        public void SetContent(string caption, string[] text, string imageUrl) {
            if (caption == null) {
                caption = "";
            }
            if (text == null) {
                text = new string[] { };
            }
            if (imageUrl == null) {
                imageUrl = "";
            }
            // All three values are replaced together and raise ContentChanged at most once,
            // instead of up to three times through the separate setters.
            if (this.caption != caption || !TextEqual(this.text, text) || this.imageUrl != imageUrl) {
                this.caption = caption;
                this.text = text;
                this.imageUrl = imageUrl;
                if (ContentChanged != null) {
                    ContentChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Both arrays must be non-null, and the callers make sure of that. Strings are compared by
        /// value with ordinal comparison.
        /// </summary>
        private bool TextEqual(string[] s1, string[] s2) {
            if (s1.Length != s2.Length) return false;
            for (int i = 0; i < s1.Length; i++) {
                if (s1[i] != s2[i]) return false;
            }
            return true;
        }
    }
}
