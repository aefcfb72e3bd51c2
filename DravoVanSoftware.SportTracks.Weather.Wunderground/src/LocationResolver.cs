/*
 * Turns a location typed by the user into a forecast page URL via a location search. It returns
 * the URL and, through the ref parameter, replaces the typed text with the matched name. One match
 * is taken directly, several are offered in a dialog, and none, a server error or any exception
 * shows a message box instead. An empty string is the only failure signal the caller gets, and
 * location is then left as typed.
 */
using System.Windows.Forms;

using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Weather.Wunderground
{
    internal class LocationResolver
    {
        /// <summary>
        /// Runs the search once and branches on its result; location is changed only when a URL is
        /// returned.
        /// </summary>
        public static string ResolveLocation(ref string location)
        {
            try
            {
                LocationFinder locationFinder = new LocationFinder();
                LocationFinder.FindLocationResult result = locationFinder.FindLocation(location);

                switch (result)
                {
                    case LocationFinder.FindLocationResult.Multiple:
                        {   // more than 1 result - use the form to let the user choose
                            UI.ResolveMultipleLocationsForm form = new DravoVanSoftware.SportTracks.Weather.Wunderground.UI.ResolveMultipleLocationsForm();
                            // The dialog is themed with the application's current visual theme
                            // before it is shown.
                            form.ThemeChanged(Plugin.Instance.Application.VisualTheme);
                            form.Locations = locationFinder.Locations;
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                // The dialog's chosen name replaces the typed text and its URL is
                                // the result; cancelling leaves location unchanged.
                                location = form.SelectedLocation;
                                return form.SelectedLocationUrl;
                            }
                            else
                            {   // user cancelled
                                return "";
                            }
                        }
                    case LocationFinder.FindLocationResult.None:
                        {   // no results
                            MessageDialog.Show(ResourceLookup.LocationResolver_Message_LocationNotFound_Text);
                            return "";
                        }
                    case LocationFinder.FindLocationResult.One:
                        {   // 1 result, so use it
                            // With exactly one result the first entry is that result, so no user
                            // choice is needed.
                            LocationFinder.Location match = locationFinder.Locations[0];
                            location = match.Name;
                            return match.Url;
                        }
                    case LocationFinder.FindLocationResult.Error:
                        {   // server error
                            MessageDialog.Show(ResourceLookup.LocationResolver_Message_ServerError_Text);
                            return "";
                        }
                }
            }
            catch
            {
                // catch all
                MessageDialog.Show(ResourceLookup.LocationResolver_Message_LocationNotFound_Text);
                // Any exception during the search or dialog is reported with the not-found message
                // and treated as no result.
                return "";
            }

            // Reached only if the search returns a value none of the cases handle.
            return "";
        }
    }
}
