/*
 * Describes a map cursor either as a custom image Uri or as one of the StandardTypes, and renders
 * it three ways: as a WinForms Cursor, as an image URL, and as a CSS cursor value. A non-null url
 * takes priority in every property, and type is then ignored. The two hand-cursor image URLs are
 * built once at type initialization from a configurable base folder. OpenHand and CloseHand exist
 * only as images, so StandardCursor returns null for them while CursorUrl and Css supply their
 * image.
 */
using System;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals.Mapping {
    public class MapCursor
    {
        /// <summary>
        /// The static readonly fields are evaluated once when the type initializes, so changes to
        /// the setting after first use are not picked up.
        /// </summary>
        private static readonly string OpenHandCursorUrl = CursorBaseUrl() + "openhand.cur";
        private static readonly string CloseHandCursorUrl = CursorBaseUrl() + "closedhand.cur";

        /// <summary>
        /// The folder the hand cursors are loaded from: the MapCursorBaseUrl application setting,
        /// by default the map server's.
        /// </summary>
        private static string CursorBaseUrl() {
            // The ?? fallback applies only when the key is absent. The value is concatenated
            // directly with the file name, so it must end with a path separator; for example, a
            // setting of "c/" yields "c/openhand.cur".
            return System.Configuration.ConfigurationManager.AppSettings["MapCursorBaseUrl"] ?? "http://maps.google.com/intl/en_us/mapfiles/";
        }

        private Uri url;
        private StandardTypes type;

        public enum StandardTypes {
            Arrow, Hand, OpenHand, CloseHand,
            Cross, IBeam, WaitCursor, Help,
            SizeAll, SizeWE, SizeNESW, SizeNWSE, SizeNS,
            AppStarting, AllScroll, VSplit, No, HSplit
        }

        /// <summary>
        /// The type field keeps its default value, Arrow, so passing a null Uri makes this cursor
        /// behave exactly like the Arrow standard cursor.
        /// </summary>
        public MapCursor(Uri url) {
            this.url = url;
        }
        public MapCursor(StandardTypes type) {
            this.url = null;
            this.type = type;
        }

        /// <summary>
        /// Each access returns a new instance, so callers can hold or compare these cursors without
        /// sharing state.
        /// </summary>
        public static MapCursor DefaultDraggableCursor {
            get { return new MapCursor(StandardTypes.OpenHand); }
        }
        public static MapCursor DefaultDraggingCursor {
            get { return new MapCursor(StandardTypes.CloseHand); }
        }
        public static MapCursor DefaultMarkerCursor {
            get { return new MapCursor(StandardTypes.Hand); }
        }

        /// <summary>
        /// Returns null for a custom url, and through the default branch for OpenHand, CloseHand
        /// and any value outside the enum.
        /// </summary>
        public System.Windows.Forms.Cursor StandardCursor {
            get {
                if (url != null) {
                    return null; // custom icon, no fallback
                }

                switch(type) {
                    case StandardTypes.Arrow : return Cursors.Arrow;
                    case StandardTypes.Hand : return Cursors.Hand;
                    case StandardTypes.Cross : return Cursors.Cross;
                    case StandardTypes.IBeam : return Cursors.IBeam;
                    case StandardTypes.WaitCursor : return Cursors.WaitCursor;
                    case StandardTypes.Help : return Cursors.Help;
                    case StandardTypes.SizeAll : return Cursors.SizeAll;
                    case StandardTypes.SizeWE : return Cursors.SizeWE;
                    case StandardTypes.SizeNESW : return Cursors.SizeNESW;
                    case StandardTypes.SizeNWSE : return Cursors.SizeNWSE;
                    case StandardTypes.SizeNS : return Cursors.SizeNS;
                    case StandardTypes.AppStarting : return Cursors.AppStarting;
                    case StandardTypes.AllScroll : return Cursors.NoMove2D; // not really
                    case StandardTypes.VSplit : return Cursors.VSplit;
                    case StandardTypes.No : return Cursors.No;
                    case StandardTypes.HSplit : return Cursors.HSplit;
                    default : return null;                                                            
                }
            }
        }

        /// <summary>
        /// Only a custom url, OpenHand and CloseHand yield a non-empty string. Every other type
        /// returns "", which means no image is needed.
        /// </summary>
        public string CursorUrl {
            get {
                if (url != null) {
                    return url.ToString(); // cursor image file
                }

                switch(type) {
                    case StandardTypes.OpenHand : return OpenHandCursorUrl;
                    case StandardTypes.CloseHand : return CloseHandCursorUrl;
                    default : return "";
                }
            }
        }

        /// <summary>
        /// A custom url is wrapped as url(...), and standard types map to CSS keywords; for
        /// example, SizeWE gives "w-resize" and VSplit gives "col-resize". Values outside the enum
        /// give "".
        /// </summary>
        public string Css {
            get {
                if (url != null) {
                    return "url(" + url.ToString() + ")"; // url for cursors.
                }

                switch(type) {
                    case StandardTypes.Arrow : return "default";
                    case StandardTypes.Hand : return "pointer";
                    case StandardTypes.OpenHand : return "url("+OpenHandCursorUrl+")";
                    case StandardTypes.CloseHand : return "url("+CloseHandCursorUrl+")";
                    case StandardTypes.Cross : return "crosshair";
                    case StandardTypes.IBeam : return "text";
                    case StandardTypes.WaitCursor : return "wait";
                    case StandardTypes.Help : return "help";
                    case StandardTypes.SizeAll : return "move";
                    case StandardTypes.SizeWE : return "w-resize";
                    case StandardTypes.SizeNESW : return "ne-resize";
                    case StandardTypes.SizeNWSE : return "nw-resize";
                    case StandardTypes.SizeNS : return "n-resize";
                    case StandardTypes.AppStarting : return "progress";
                    case StandardTypes.AllScroll : return "all-scroll";
                    case StandardTypes.VSplit : return "col-resize";
                    case StandardTypes.No : return "not-allowed";
                    case StandardTypes.HSplit : return "row-resize";
                    default : return "";
                }
            }
        }
    }
}
