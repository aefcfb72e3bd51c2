/*
 * Linear interpolators for the primitive numeric types, each computing from + (to - from) *
 * percent in double and casting back to its own type. The outer class only groups them. Instances
 * are passed wherever an IInterpolateValues of that type is expected, such as a series that fills
 * in values between two stored entries. percent is not clamped, so values outside 0 to 1
 * extrapolate.
 */
namespace DravoVanSoftware.Common.Data
{
    using System;

    public class InterpolateValues
    {
        public class Byte : IInterpolateValues<byte>
        {
            public byte Interpolate(byte from, byte to, double percent)
            {
                // Returning from or to directly at percent 0 or 1 avoids floating-point rounding
                // at the endpoints.
                if ((from == to) || (percent == 0))
                    return from;
                if (percent == 1)
                    return to;

                // to - from is computed as int, so a falling range works: 200 to 100 at 0.25 gives
                // 175. The cast truncates toward zero, so 0 to 3 at 0.5 gives 1.
                return (byte)(from + (to - from) * percent);
            }
        }
        public class Short : IInterpolateValues<short>
        {
            public short Interpolate(short from, short to, double percent)
            {
                if ((from == to) || (percent == 0))
                    return from;
                if (percent == 1)
                    return to;

                return (short)(from + (to - from) * percent);
            }
        }
        public class Long : IInterpolateValues<long>
        {
            public long Interpolate(long from, long to, double percent)
            {
                if ((from == to) || (percent == 0))
                    return from;
                if (percent == 1)
                    return to;

                // The product is a double, so values beyond 2^53 lose precision before the cast
                // back to long.
                return (long)(from + (to - from) * percent);
            }
        }
        public class Float : IInterpolateValues<float>
        {
            public float Interpolate(float from, float to, double percent)
            {
                if ((from == to) || (percent == 0))
                    return from;
                if (percent == 1)
                    return to;

                return (float)(from + (to - from) * percent);
            }
        }
        public class Double : IInterpolateValues<double>
        {
            public double Interpolate(double from, double to, double percent)
            {
                if ((from == to) || (percent == 0))
                    return from;
                if (percent == 1)
                    return to;

                return (double)(from + (to - from) * percent);
            }
        }
    }
}
