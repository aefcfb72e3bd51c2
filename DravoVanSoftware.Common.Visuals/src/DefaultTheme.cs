/*
 * Supplies one shared ITheme whose colors all come from the system's known colors, so a caller
 * holding a possibly null theme can pass it through Instance(theme) and always get a usable theme
 * back.
 */
using System;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals
{
  /// <summary>
  /// Provide a fallback ITheme impl when no theme is available.
  /// </summary>
  public class DefaultTheme : ITheme
  {
     static ITheme instance;
     /// <summary>
     /// The static constructor builds the single instance before any static member is used, and the
     /// private constructor stops other code from creating more.
     /// </summary>
     static DefaultTheme()
     {
        instance = new DefaultTheme();
     }

     private DefaultTheme()
     {
     }

     public static ITheme Instance()
     {
        return instance;
     }

     public static ITheme Instance(ITheme theme)
     {
        // A null argument falls back to the shared default, and any non-null theme is returned
        // unchanged.
        if (theme != null)
           return theme;
        else
           return Instance();
     }
     
     public Color Window { get { return Color.FromKnownColor(KnownColor.Window); } }
     public Color Control { get { return Color.FromKnownColor(KnownColor.Control); } }
     public Color ControlText { get { return Color.FromKnownColor(KnownColor.ControlText); } }
     /// <summary>
     /// Border has no dedicated system color, so it uses ControlDark.
     /// </summary>
     public Color Border { get { return Color.FromKnownColor(KnownColor.ControlDark); } }
     public Color MainHeader { get { return Color.FromKnownColor(KnownColor.ActiveCaption); } }
     public Color MainHeaderText { get { return Color.FromKnownColor(KnownColor.ActiveCaptionText); } }
     public Color SubHeader { get { return Color.FromKnownColor(KnownColor.InactiveCaption); } }
     public Color SubHeaderText { get { return Color.FromKnownColor(KnownColor.InactiveCaptionText); } }
     /// <summary>
     /// Selected and Highlight map to the same system pair, so the default theme draws selection
     /// and highlight alike.
     /// </summary>
     public Color Selected { get { return Color.FromKnownColor(KnownColor.Highlight); } }
     public Color SelectedText { get { return Color.FromKnownColor(KnownColor.HighlightText); } }
     public Color Highlight { get { return Color.FromKnownColor(KnownColor.Highlight); } }
     public Color HighlightText { get { return Color.FromKnownColor(KnownColor.HighlightText); } }
     public string Name { get { return ""; } }
     /// <summary>
     /// Each read builds a new string from the same fixed GUID, so the value never changes between
     /// calls.
     /// </summary>
     public string ReferenceId { get { return new Guid("a78eb9ce-fb3d-4ee9-aa70-25c12d822f3d").ToString(); } }
  }
}
