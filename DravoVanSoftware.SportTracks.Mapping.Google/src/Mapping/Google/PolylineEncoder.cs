/*
 * Simplifies a list of GPS points and encodes the result as an encoded polyline string, together
 * with a matching string of zoom levels. Encode runs an iterative split on the point list: on each
 * segment it finds the interior point farthest from the chord and, if that distance exceeds
 * VerySmall, records the distance and splits the segment there. CreateEncodings then writes the
 * endpoints plus every point with a recorded distance as 1e5-scaled deltas. EncodeLevels writes
 * one level for each of those same points, mapping its distance onto ZoomLevelBreaks. Both strings
 * are returned in an EncodedPolyline along with ZoomFactor and NumLevels.
 */
namespace DravoVanSoftware.SportTracks.Mapping.Google {
  using System;
  using System.Collections.Generic;
  using System.Text;
  using DravoVanSoftware.Common.Data.GPS;

  public class PolylineEncoder {
    public int NumLevels;
    public double VerySmall;
    public bool ForceEndPoints;

    /// <summary>
    /// Distance thresholds in descending order, filled only by the constructors, so changing
    /// NumLevels or VerySmall afterwards does not resize or refill them. With the defaults, entry 0
    /// is 1e-5 * 2^17 = 1.31072 and entry 17 is 1e-5.
    /// </summary>
    private double[] ZoomLevelBreaks;
    private int ZoomFactor;

    /// <summary>
    /// A null argument selects the default: 18 levels, zoom factor 2, VerySmall 0.00001 and forced
    /// endpoints.
    /// </summary>
    public PolylineEncoder(int? numLevels, int? zoomFactor, double? verySmall, bool? forceEndpoints) {
      if (numLevels != null) {
        NumLevels = (int)numLevels;
      }
      else {
        NumLevels = 18;
      }

      if (zoomFactor != null) {
        ZoomFactor = (int)zoomFactor;
      }
      else {
        ZoomFactor = 2;
      }

      if (verySmall != null) {
        VerySmall = (double)verySmall;
      }
      else {
        VerySmall = 0.00001;
      }
      if (forceEndpoints != null) {
        ForceEndPoints = (bool)forceEndpoints;
      }
      else {
        ForceEndPoints = true;
      }

      ZoomLevelBreaks = new double[NumLevels];
      for (int i = 0; i < NumLevels; ++i) {
        ZoomLevelBreaks[i] = VerySmall * Math.Pow(ZoomFactor, NumLevels - i - 1);
      }
    }

    public PolylineEncoder() {
      NumLevels = 18;
      ZoomFactor = 2;
      VerySmall = 0.00001;
      ForceEndPoints = true;
      ZoomLevelBreaks = new double[NumLevels];
      for (int i = 0; i < NumLevels; ++i) {
        ZoomLevelBreaks[i] = VerySmall * Math.Pow(ZoomFactor, NumLevels - i - 1);
      }
    }

    /// <summary>
    /// dists[i] stays 0 for any point that was never picked as a farthest point; this zero is what
    /// marks the point as dropped in both encoders. absMaxDist records the largest deviation found
    /// anywhere in the line.
    /// </summary>
    public EncodedPolyline Encode(IList<IGPSPoint> points) {
      int md = 0;

      Stack<int[]> stack = new Stack<int[]>();
      double[] dists = new double[points.Count];


      double dmax = 0;
      double absMaxDist = 0;
      double temp = 0;
      int[] current;
      int[] first = { 0, points.Count - 1 };

      string encodedPoints = String.Empty;
      string encodedLevels = String.Empty;
      int i;

      if (points.Count > 2) {
        stack.Push(first);

        while (stack.Count > 0) {
          current = stack.Pop();

          dmax = 0;

          // Only interior indices are scanned, so a segment with no interior point leaves dmax at
          // 0 and is not split.
          for (i = current[0] + 1; i < current[1]; ++i) {
            temp = Distance(points[i], points[current[0]], points[current[1]]);
            if (temp > dmax) {
              dmax = temp;
              md = i;
              if (dmax > absMaxDist) {
                absMaxDist = dmax;
              }
            }
          }
          // Pushing both halves of the segment keeps splitting it until every interior deviation
          // is at most VerySmall.
          if (dmax > VerySmall) {
            dists[md] = dmax;
            int[] left = { current[0], md };
            stack.Push(left);
            int[] right = { md, current[1] };
            stack.Push(right);
          }
        }
      }
      encodedPoints = CreateEncodings(points, dists);
      encodedLevels = EncodeLevels(points, dists, absMaxDist);
      EncodedPolyline line = new EncodedPolyline(encodedPoints, encodedLevels, ZoomFactor, NumLevels);
      return line;
    }

    /// <summary>
    /// Returns the planar distance in degrees from p0 to the segment p1-p2. When p1 and p2
    /// coincide, the distance is measured to that single point. Otherwise u is the projection of p0
    /// onto the line; values of 0 or below clamp to p1, values of 1 or above clamp to p2, and
    /// values in between use the perpendicular foot.
    /// </summary>
    public double Distance(IGPSLocation p0, IGPSLocation p1, IGPSLocation p2) {
      double u = 0;
      double out_ = 0;

      if (p1.LatitudeDegrees == p2.LatitudeDegrees && p1.LongitudeDegrees == p2.LongitudeDegrees) {
        out_ = Math.Sqrt(Math.Pow((p2.LatitudeDegrees - p0.LatitudeDegrees), 2) + Math.Pow((p2.LongitudeDegrees - p0.LongitudeDegrees), 2));
      }
      else {
        u = ((p0.LatitudeDegrees - p1.LatitudeDegrees) * (p2.LatitudeDegrees - p1.LatitudeDegrees) + (p0.LongitudeDegrees - p1.LongitudeDegrees) * (p2.LongitudeDegrees - p1.LongitudeDegrees)) / (Math.Pow((p2.LatitudeDegrees - p1.LatitudeDegrees), 2) + Math.Pow((p2.LongitudeDegrees - p1.LongitudeDegrees), 2));

        if (u <= 0) {
          out_ = Math.Sqrt(Math.Pow((p0.LatitudeDegrees - p1.LatitudeDegrees), 2) + Math.Pow((p0.LongitudeDegrees - p1.LongitudeDegrees), 2));
        }
        if (u >= 1) {
          out_ = Math.Sqrt(Math.Pow((p0.LatitudeDegrees - p2.LatitudeDegrees), 2) + Math.Pow((p0.LongitudeDegrees - p2.LongitudeDegrees), 2));
        }
        if (0 < u && u < 1) {
          out_ = Math.Sqrt(Math.Pow(((p0.LatitudeDegrees - p1.LatitudeDegrees) - (u * (p2.LatitudeDegrees - p1.LatitudeDegrees))), 2) + Math.Pow(((p0.LongitudeDegrees - p1.LongitudeDegrees) - (u * (p2.LongitudeDegrees - p1.LongitudeDegrees))), 2));
        }
      }
      return out_;
    }

    /// <summary>
    /// Flooring, rather than rounding, sends 38.123456 to 3812345 and -0.000015 to -2.
    /// </summary>
    private static int Floor1e5(double coordinate) {
      return (int)Math.Floor(coordinate * 100000);
    }

    /// <summary>
    /// Doubling the value and inverting it when negative places the sign in the lowest bit: 1
    /// becomes 2, and -1 becomes ~(-2) = 1.
    /// </summary>
    private static string EncodeSignedNumber(int num) {
      int sgn_num = num << 1;

      if (num < 0) {
        sgn_num = ~(sgn_num);
      }
      return (EncodeNumber(sgn_num));
    }

    /// <summary>
    /// Emits 5-bit groups, lowest first, with 0x20 marking that another group follows; each group
    /// is offset by 63 into printable characters. For example, 40 gives (0x20|8)+63 = 103 ('g'),
    /// followed by 1+63 = 64 ('@').
    /// </summary>
    private static string EncodeNumber(int num) {
      StringBuilder encodeString = new StringBuilder();

      while (num >= 0x20) {
        int nextValue = (0x20 | (num & 0x1f)) + 63;
        encodeString.Append((Char)(nextValue));
        num >>= 5;
      }

      num += 63;
      encodeString.Append((Char)(num));

      return encodeString.ToString();
    }

    /// <summary>
    /// Must select the same points, in the same order, as CreateEncodings so that each encoded
    /// point has exactly one level. A point's level is NumLevels - ComputeLevel(d) - 1. With the
    /// defaults, d = 0.001 first reaches the break at index 11 (0.00064), which gives level 6.
    /// </summary>
    private string EncodeLevels(IList<IGPSPoint> points, double[] dists, double absMaxDist) {
      int i;
      StringBuilder encodedLevels = new StringBuilder();

      if (ForceEndPoints) {
        encodedLevels.Append(EncodeNumber(NumLevels - 1));
      }
      else {
        encodedLevels.Append(EncodeNumber(NumLevels - ComputeLevel(absMaxDist) - 1));
      }

      for (i = 1; i < points.Count - 1; ++i) {
        if (dists[i] != 0) {
          encodedLevels.Append(EncodeNumber(NumLevels - ComputeLevel(dists[i]) - 1));
        }
      }

      if (ForceEndPoints) {
        encodedLevels.Append(EncodeNumber(NumLevels - 1));
      }
      else {
        encodedLevels.Append(EncodeNumber(NumLevels - ComputeLevel(absMaxDist) - 1));
      }

      return encodedLevels.ToString();
    }

    /// <summary>
    /// Returns the index of the first break that the distance reaches. Any distance above VerySmall
    /// stops the loop at the last entry, whose value equals VerySmall. A distance at or below
    /// VerySmall returns 0.
    /// </summary>
    private int ComputeLevel(double absMaxDist) {
      int lev = 0;
      if (absMaxDist > VerySmall) {
        lev = 0;
        while (absMaxDist < ZoomLevelBreaks[lev]) {
          ++lev;
        }
        return lev;
      }
      return lev;
    }

    private string CreateEncodings(IList<IGPSPoint> points, double[] dists) {
      int i = 0;
      double lat1 = 0;
      double lat2 = 0;
      double long1 = 0;
      double long2 = 0;
      int late5 = 0;
      int lnge5 = 0;
      StringBuilder encodedPoints = new StringBuilder();

      for (i = 0; i < points.Count; ++i) {
        if (i == 0) {
          lat1 = lat2 = points[i].LatitudeDegrees;
          long1 = long2 = points[i].LongitudeDegrees;
        }
        else {
          if (points[i].LatitudeDegrees > lat1) {
            lat1 = points[i].LatitudeDegrees;
          }
          if (points[i].LatitudeDegrees < lat2) {
            lat2 = points[i].LatitudeDegrees;
          }
          if (points[i].LongitudeDegrees > long1) {
            long1 = points[i].LongitudeDegrees;
          }
          if (points[i].LongitudeDegrees < long2) {
            long2 = points[i].LongitudeDegrees;
          }
        }

        // The first point is written as the full value, because it is measured as a delta from 0;
        // each later kept point is written as a delta from the previous kept point.
        if (dists[i] != 0 || i == 0 || i == points.Count - 1) {
          IGPSLocation point = points[i];
          int late5_ = Floor1e5(point.LatitudeDegrees);
          int lnge5_ = Floor1e5(point.LongitudeDegrees);
          int dlat = late5_ - late5;
          int dlng = lnge5_ - lnge5;
          late5 = late5_;
          lnge5 = lnge5_;
          encodedPoints.Append(EncodeSignedNumber(dlat));
          encodedPoints.Append(EncodeSignedNumber(dlng));
        }
      }
      return encodedPoints.ToString();
    }
  }

  public class EncodedPolyline {
    public string Points;
    public string Levels;
    public int ZoomFactor;
    public int NumLevels;
    public EncodedPolyline(string points, string levels, int zoomFactor, int numLevels) {
      Points = points;
      Levels = levels;
      ZoomFactor = zoomFactor;
      NumLevels = numLevels;
    }
  }
}
