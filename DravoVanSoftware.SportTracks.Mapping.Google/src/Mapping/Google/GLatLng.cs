/*
 * Wraps a GPS location as a COM-visible object whose lat() and lng() return degrees, and offers a
 * static helper that turns a point list into an encoded polyline through PolylineEncoder.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.Common.Data.GPS;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class GLatLng
    {
        /// <summary>
        /// Read on every lat() and lng() call, so the values come from the location at call time
        /// rather than being copied at construction.
        /// </summary>
        private IGPSLocation location;

        public GLatLng(IGPSLocation location)
        {
            this.location = location;
        }

        public double lat()
        {
            return location.LatitudeDegrees;
        }

        public double lng()
        {
            return location.LongitudeDegrees;
        }

        /// <summary>
        /// Get encode locations
        /// </summary>
        /// <param name="locations"></param>
        /// <returns></returns>
        public static EncodedPolyline GetEncodedLocations(IList<IGPSPoint> locations)
        {
            PolylineEncoder polylineEncoder = new PolylineEncoder();
            EncodedPolyline encodedPolyline = polylineEncoder.Encode(locations);
            return encodedPolyline;
        }
    }
}
