/*
 * Checks axis tick generation and the label text that ThemePaint.Format gives for a value and an
 * axis step.
 */
using System.Globalization;
using System.Linq;
using ThemeLibrary;
using Xunit;

namespace Numerograph.Tests
{
    public class ChartTests
    {
        [Fact]
        public void AxisTakesRoundEndsAndSteps()
        {
            AxisScale a = AxisScale.Nice(3, 97, 5);
            Assert.Equal(new double[] { 0, 20, 40, 60, 80, 100 }, a.Ticks());
            Assert.Equal(new double[] { -10, -5, 0, 5, 10, 15 }, AxisScale.Nice(-7, 12, 5).Ticks());
            // one value: an axis around it
            Assert.Equal(new[] { 4, 4.5, 5, 5.5, 6 }, AxisScale.Nice(5, 5, 5).Ticks());
        }

        [Fact]
        public void LabelsShowTheDecimalsOfTheStep()
        {
            // The invariant culture fixes the decimal separator to a point, so the expected
            // strings hold whatever the machine's culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("0.3", ThemePaint.Format(0.1 + 0.2, 0.1, null));
            // A step of 0.2 gives one decimal (0.2 × 10 = 2), and -1e-17 rounds to zero at one
            // decimal, so Format sets it to 0 and prints "0.0" rather than "-0.0".
            Assert.Equal("0.0", ThemePaint.Format(-1e-17, 0.2, null));
            Assert.Equal("20", ThemePaint.Format(20, 20, null));
            Assert.Equal("42.50", ThemePaint.Format(42.5, 1, "0.00"));
        }
    }
}
