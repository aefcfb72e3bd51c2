/*
 * Lists the fixed sport names and fetches each sport's icon from the plugin resources by name.
 */
using System.Drawing;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    public class Sports
    {
        public static string[] AllSports
        {
            get
            {
                // A new array is built on each call.
                return new string[] { "Running", "Cycling", "Swimming", "Walking", "Hiking", "Skiing", "Rowing", "Skating", "Strength", "Yoga", "Other" };
            }
        }

        public static Bitmap SportImage(string sport)
        {
            object rez = Resources.ResourceManager.GetObject("Sport_Icon_" + sport, Resources.Culture);
            // Null when no resource matches the name or the object is not a Bitmap.
            return rez as Bitmap;
        }
    }
}
