/*
 * Checks unit conversion, labels, formatting and parsing for length, speed and pace, energy,
 * temperature, weight and time. Conversions are compared to a fixed number of decimals, so
 * rounding in the last digits does not fail them.
 */
using System;
using DravoVanSoftware.Common.Data.Measurement;
using Xunit;

namespace DravoVanSoftware.Common.Data.Tests
{
    public class MeasurementTests
    {
        [Fact]
        public void LengthConvertsFormatsAndParses()
        {
            // One mile is 1609.344 m exactly.
            Assert.Equal(1609.344, Length.Convert(1, Length.Units.Mile, Length.Units.Meter), 3);
            Assert.Equal("km", Length.LabelAbbr(Length.Units.Kilometer));
            Length.Units units = Length.Units.Kilometer;
            // A bare number takes the units passed by ref, so 5 in kilometers is 5000 m.
            Assert.Equal(5000, Length.ParseDistanceMeters("5", ref units), 3);
            // A unit suffix overrides the units passed in: 5 mi is 5 × 1609.344 = 8046.72 m.
            Assert.Equal(8046.72, Length.ParseDistanceMeters("5 mi.", ref units), 2);
            // The unit read from the text is written back through the ref argument.
            Assert.Equal(Length.Units.Mile, units);
            // Blank text parses to 0 instead of failing.
            Assert.Equal(0, Length.ParseDistanceMeters("  ", ref units));
        }

        [Fact]
        public void SpeedAndPaceFollowTheirUnits()
        {
            Length km = new Length(1, Length.Units.Kilometer);
            Assert.Equal("min/km", Speed.Label(Speed.Units.Pace, km));
            Assert.Equal("km/h", Speed.Label(Speed.Units.Speed, km));
            // With the last flag false the pace label keeps its "min/" prefix, and with true it
            // gives only the distance, "5 km".
            Assert.Equal("min/5 km", Speed.Label(Speed.Units.Pace, new Length(5, Length.Units.Kilometer), false));
            Assert.Equal("5 km", Speed.Label(Speed.Units.Pace, new Length(5, Length.Units.Kilometer), true));
            // 10 000 m in 50 minutes is 10 km at 50 / 10 = 5 minutes each, so the text starts with
            // 5:00. Only the start is checked.
            string pace = Speed.ToPaceString(10000, TimeSpan.FromMinutes(50), km, "");
            Assert.StartsWith("5:00", pace);
        }

        [Fact]
        public void EnergyTemperatureWeightConvertAndParse()
        {
            // 418.4 kJ divided by 4.184 kJ per kcal is 100 kcal.
            Assert.Equal(100, Energy.Convert(418.4, Energy.Units.Kilojoule, Energy.Units.Kilocalorie), 6);
            Assert.Equal(100, Energy.ParseEnergyKilocalories("418.4 kJ", Energy.Units.Kilocalorie), 6);
            // Text that is not a number gives 0.
            Assert.Equal(0, Energy.ParseEnergyKilocalories("none", Energy.Units.Kilocalorie));
            Assert.Equal(212, Temperature.Convert(100, Temperature.Units.Celsius, Temperature.Units.Fahrenheit), 6);
            // 2.20462262 lb is 1 kg to six decimals.
            Assert.Equal(1, Weight.Convert(2.20462262, Weight.Units.Pound, Weight.Units.Kilogram), 6);
            Assert.Equal(14, Weight.Convert(1, Weight.Units.Stone, Weight.Units.Pound), 6);
            Assert.Equal("lb", Weight.LabelAbbr(Weight.Units.Pound));
        }

        [Fact]
        public void TimeFormatsAndParses()
        {
            // 3725 s is 1 h, 2 min and 5 s.
            Assert.Equal("1:02:05", Time.ToString(TimeSpan.FromSeconds(3725)));
            Assert.Equal(TimeSpan.FromSeconds(3725), Time.ParseTimeSpan("1:02:05", true));
            Assert.Equal("minutes", Time.LabelPlural(Time.TimeRange.Minute));
            // 5.96 s rounded to one decimal is 6.0, shown as 0:06.0.
            Assert.Equal("0:06.0", Time.ToString(TimeSpan.FromSeconds(5.96), "0:00.0"));
            // An hour part is still added under the minutes-and-seconds format: 3725.5 s gives
            // 1:02:05.5.
            Assert.Equal("1:02:05.5", Time.ToString(TimeSpan.FromSeconds(3725.5), "0:00.0"));
        }
    }
}
