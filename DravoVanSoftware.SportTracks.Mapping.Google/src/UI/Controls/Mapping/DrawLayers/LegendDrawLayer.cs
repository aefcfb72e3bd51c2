/*
 * Draws the map's scale bar near the lower-left corner, with an imperial distance above a
 * horizontal line and a metric distance below it. Draw measures meters per pixel at the map center
 * and picks, from each table, the largest round distance that fits in 125 pixels. It switches
 * large distances to kilometers or miles and sizes each tick to its own distance. The constructor
 * subscribes to system preference changes, so the layer must be disposed to unsubscribe; a change
 * of distance units invalidates the map control so it redraws.
 */
using System;
using System.Drawing.Drawing2D;
using System.Text;
using System.Drawing;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals.Mapping;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.Mapping.Google;

namespace DravoVanSoftware.SportTracks.UI.Controls.Mapping.DrawLayers {
    /// <summary>
    /// Both distance tables must stay in ascending order, because CalculateInfo stops at the first
    /// entry that is larger than the available width.
    /// </summary>
    class LegendDrawLayer : IMapDrawLayer, IDisposable {
        //Which distances to use for the legend bar in meters
        private static double[] legendBarMeters = new double[] {
            5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1e6, 2e6, 5e6
        };

        //Which distances to use for the legend bar in feet
        private static double[] legendBarFeet = new double[] {
            20, 50, 100, 200, 500, 1000, 2000,
            Length.Convert(1, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(2, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(5, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(10, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(20, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(50, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(100, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(200, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(500, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(1000, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(2000, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(5000, Length.Units.Mile, Length.Units.Foot),
            Length.Convert(10000, Length.Units.Mile, Length.Units.Foot),
        };

        private IMapControl control;
        private int zOrder;

        public LegendDrawLayer(IMapControl control) {
            this.control = control;
            // MaxValue puts this layer at the far end of the order from the tile layer, whose
            // ZOrder is int.MinValue.
            zOrder = int.MaxValue;
            // Without a host application no handler is attached, and DistanceUnits falls back to
            // miles.
            if (Plugin.Instance.Application != null)
                Plugin.Instance.Application.SystemPreferences.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SystemPreferences_PropertyChanged);
        }

        public Length.Units DistanceUnits {
            get { return Plugin.Instance.Application != null ? Plugin.Instance.Application.SystemPreferences.DistanceUnits : Length.Units.Mile; }
        }

        #region IMapDrawLayer Members

        public int ZOrder {
            get { return zOrder; }
        }

        /// <summary>
        /// Draw the scale indicator
        /// </summary>
        /// <param name="drawContext"></param>
        public void Draw(IMapDrawContext drawContext) {
            //Calculate the width of the legend bar
            const int paddingLeft = 70;
            const int legendBarWidth = 125;
            const int legendBarHeight = 26;
            const int startY = 31;

            // Ground distance spanned by the 125-pixel reference width; for example 4 m per pixel
            // gives 500 m, about 1640.4 ft.
            double meters = HorizontalMetersPerPixel(drawContext) * legendBarWidth;
            double feet = Length.Convert(meters, Length.Units.Meter, Length.Units.Foot);

            Length.Units metricUnits = Length.Units.Meter;
            int decimalsMeters;
            double legendDistanceMeters;
            // For 500 m the table gives 500, since the next entry, 1000, is too large, and the
            // unit stays meters; for 1640.4 ft the feet table gives 1000 ft.
            CalculateInfo(meters, legendBarMeters, ref metricUnits, out decimalsMeters, out legendDistanceMeters);

            Length.Units imperialUnits = Length.Units.Foot;
            int decimalsFeet;
            double legendDistanceFeet;
            CalculateInfo(feet, legendBarFeet, ref imperialUnits, out decimalsFeet, out legendDistanceFeet);

            double metersPerPixel = HorizontalMetersPerPixel(drawContext);
            // Converts each chosen distance back to meters before dividing, so kilometer and mile
            // results still map to pixels; 500 m at 4 m per pixel is 125 px, and 1000 ft (304.8 m)
            // is 76 px.
            int metricTickPixels = (int)(Length.Convert(legendDistanceMeters, metricUnits, Length.Units.Meter) / metersPerPixel);
            int imperialTickPixels = (int)(Length.Convert(legendDistanceFeet, imperialUnits, Length.Units.Meter) / metersPerPixel);

            // The horizontal line spans the longer of the two ticks.
            int barWidth = Math.Max(metricTickPixels, imperialTickPixels);

            int x = paddingLeft;
            // Positions are measured from the bottom edge: the bar top sits 31 px above it, the
            // bar bottom 5 px above it, and the line halfway between.
            int y = drawContext.DrawRectangle.Height - startY;
            int yLower = y + 13;

            //Render outer rectangles
            using (Pen outerPen = new Pen(Color.White, 4f))
            using (Pen pen = new Pen(Color.Black, 2f)) {
                //Left
                drawContext.Graphics.DrawLine(outerPen, x, y, x, y + legendBarHeight);
                //Upper white
                drawContext.Graphics.DrawLine(outerPen, x - 1, yLower, x + barWidth + 2, yLower);
                //Beneath
                drawContext.Graphics.DrawLine(outerPen, x + imperialTickPixels, y, x + imperialTickPixels, yLower);
                //right
                drawContext.Graphics.DrawLine(outerPen, x + metricTickPixels, yLower - 2, x + metricTickPixels, y + legendBarHeight);
                //Left
                drawContext.Graphics.DrawLine(pen, x, y + 1, x, y + (legendBarHeight - 1));
                //Upper black
                drawContext.Graphics.DrawLine(pen, x, yLower, x + barWidth, yLower);
                //Beneath
                drawContext.Graphics.DrawLine(pen, x + imperialTickPixels, y + 1, x + imperialTickPixels, yLower + 1);
                //left
                drawContext.Graphics.DrawLine(pen, x + metricTickPixels, yLower - 1, x + metricTickPixels, y + (legendBarHeight - 1));
            }

            //Render measurements
            string imperialText = Length.ToString(legendDistanceFeet, imperialUnits, "N" + decimalsFeet + "u");
            // Decimals are 0 except for distances under one mile, which get 2, giving for example
            // the format "N2u".
            string metricText = Length.ToString(legendDistanceMeters, metricUnits, "N" + decimalsMeters + "u");
            using (Font font = new Font("Arial", 11, GraphicsUnit.Pixel)) {
                // Imperial text sits just above the bar top, and metric text sits just below the
                // line.
                drawContext.Graphics.DrawString(imperialText, font, Brushes.Black, x + 4, y - 4);
                drawContext.Graphics.DrawString(metricText, font, Brushes.Black, x + 4, yLower + 2);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removes the handler added in the constructor; otherwise the preferences object keeps
        /// this layer reachable and keeps invalidating its control.
        /// </summary>
        public void Dispose() {
            if (Plugin.Instance.Application != null)
                Plugin.Instance.Application.SystemPreferences.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(SystemPreferences_PropertyChanged);
        }

        #endregion

        private void SystemPreferences_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // A null property name signals that several properties may have changed, so it also
            // triggers a redraw.
            if (e.PropertyName == null || e.PropertyName == "DistanceUnits")
                control.Control.Invalidate();
        }

        /// <summary>
        /// maxDistance and the table are in the unit passed in barUnits (meters or feet). Picks the
        /// largest entry not above maxDistance; if even the first entry is too large the first is
        /// used, and if all entries fit the last is used. Results of 1000 m or more become
        /// kilometers, and results above 2000 ft become miles, with two decimals when the result is
        /// under one mile.
        /// </summary>
        private void CalculateInfo(double maxDistance, double[] distances, ref Length.Units barUnits, out int barDecimals, out double barDistance) {
            barDecimals = 0;

            //Use the greatest distances in case nothing fits
            barDistance = distances[distances.Length - 1];

            //Use the first as the previous to pass as value when nothing fits
            double barDistancePrevious = distances[0];

            //Loop throug all distances to find which one first fits the width
            for (int i = 0; i < distances.Length; i++) {
                double legendBarDistance = distances[i];

                //Did we pass the maxDistance, then use the previous
                if (legendBarDistance > maxDistance) {
                    barDistance = barDistancePrevious;
                    break;
                }
                barDistancePrevious = legendBarDistance;
            }

            if (barUnits == Length.Units.Centimeter || barUnits == Length.Units.Meter || barUnits == Length.Units.Kilometer) {
                if (barDistance >= 1000) {
                    barUnits = Length.Units.Kilometer;
                    barDistance = Length.Convert(barDistance, Length.Units.Meter, barUnits);
                }
            }
            else {
                // Example: 5280 ft becomes 1 mile, which keeps zero decimals.
                if (barDistance > 2000) {
                    barUnits = Length.Units.Mile;
                    barDistance = Length.Convert(barDistance, Length.Units.Foot, barUnits);
                    if (barDistance < 1)
                        barDecimals = 2;
                }
            }
        }

        /// <summary>
        /// Calculate the number of horizontal meters that are drawn over each pixel
        /// </summary>
        /// <returns>horizontal meter per pixel</returns>
        private double HorizontalMetersPerPixel(IMapDrawContext drawContext) {
            // Projects a point 0.1° east of the center and divides the ground distance by its
            // pixel x; if that x is 5 px or less, it retries with 1° and then 5°, so low zoom
            // levels still give a usable ratio. If even 5° projects to x 0, the result stays
            // infinite.
            IGPSLocation center = drawContext.Center ?? new GPSLocation(0, 0);
            IGPSPoint left = new GPSPoint(center.LatitudeDegrees, center.LongitudeDegrees, float.NaN);
            IGPSPoint right = new GPSPoint(center.LatitudeDegrees, center.LongitudeDegrees + 0.1f, float.NaN);
            float pixelDistance = float.PositiveInfinity;
            Point rightPoint = drawContext.Projection.GPSToPixel(center, drawContext.Zoom, right);
            if (rightPoint.X > 5) {
                pixelDistance = (float)right.DistanceMetersToPoint(left) / rightPoint.X;
            } else {
                right = new GPSPoint(center.LatitudeDegrees, center.LongitudeDegrees + 1, float.NaN);
                rightPoint = drawContext.Projection.GPSToPixel(center, drawContext.Zoom, right);
                if (rightPoint.X > 5) {
                    pixelDistance = (float)right.DistanceMetersToPoint(left) / rightPoint.X;
                } else {
                    right = new GPSPoint(center.LatitudeDegrees, center.LongitudeDegrees + 5, float.NaN);
                    rightPoint = drawContext.Projection.GPSToPixel(center, drawContext.Zoom, right);
                    if (rightPoint.X != 0) {
                        pixelDistance = (float)right.DistanceMetersToPoint(left) / rightPoint.X;
                    }
                }
            }
            // Abs keeps the ratio positive even when the projected x is negative.
            return Math.Abs(pixelDistance);
        }

    }
}
