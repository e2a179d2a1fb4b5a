/*
 * Checks ThemeLibrary's colour arithmetic and theme data: hex parsing with and without alpha,
 * exact RGB→HSL→RGB round trips, text serialization that must keep every field, the grouping and
 * leading order of Themes.All, and contrast ratios at both ends of the scale.
 */
using System.Linq;
using System.Windows.Media;
using ThemeLibrary;
using Xunit;

namespace Numerograph.Tests
{
    public class ThemeTests
    {
        [Fact]
        public void ColorsParseWithAndWithoutAlpha()
        {
            // Six hex digits give an opaque colour. Eight digits carry alpha first, then red,
            // green and blue. Five digits throw FormatException.
            Assert.Equal(Color.FromArgb(255, 0x12, 0x34, 0x56), ColorMath.Parse("#123456"));
            Assert.Equal(Color.FromArgb(0x80, 0x10, 0xB9, 0x81), ColorMath.Parse("#8010B981"));
            Assert.Throws<System.FormatException>(() => ColorMath.Parse("#12345"));
        }

        [Fact]
        public void HslRoundTripGivesTheColourBack()
        {
            foreach (var c in new[] { Color.FromRgb(255, 0, 0), Color.FromRgb(0x10, 0xB9, 0x81), Color.FromRgb(200, 200, 200), Color.FromRgb(3, 7, 250) })
            {
                ColorMath.ToHsl(c, out double h, out double s, out double l);
                // Equality is exact, so the conversion must land on the same bytes for a
                // saturated, a grey and a near-pure-blue colour.
                Assert.Equal(c, ColorMath.FromHsl(h, s, l));
            }
            ColorMath.ToHsl(Color.FromRgb(255, 0, 0), out double rh, out double rs, out double rl);
            Assert.Equal((0.0, 1.0, 0.5), (rh, rs, rl));
        }

        [Fact]
        public void ThemeTextKeepsEveryField()
        {
            foreach (Theme t in Themes.All)
            {
                string text = ThemeSerializer.ToText(t);
                // Parsing against a different base theme means any field missing from the text
                // would be filled from that other theme, so the second text would differ from the
                // first.
                Assert.Equal(text, ThemeSerializer.ToText(ThemeSerializer.FromText(text, Themes.All.First(x => x != t))));
            }
        }

        [Fact]
        public void EachGroupsThemesStandTogetherInTheirFirstOrder()
        {
            // A theme is kept only where its group differs from the one before it. A group split
            // into two separate runs would therefore appear twice and fail against the ten
            // expected groups.
            var heads = Themes.All.Where((t, i) => i == 0 || t.Group != Themes.All[i - 1].Group).Select(t => t.Group).ToList();
            Assert.Equal(new[] { Themes.GroupGlass, Themes.GroupSteel, Themes.GroupParchment, Themes.GroupStone, Themes.GroupGems,
                Themes.GroupAncient, Themes.GroupMagic, Themes.GroupScreens, Themes.GroupNature, Themes.GroupMaterials }, heads);
            Assert.Equal(new[] { "Emerald", "Indigo", "Garnet", "Cosmos", "Nebula", "Dream", "BlackGold", "Spectrum", "Aurora", "Ocean" },
                Themes.All.Take(10).Select(t => t.Id));
        }

        [Fact]
        public void MissingFieldsComeFromTheBaseTheme()
        {
            var baseTheme = Themes.All.Last();
            // Every field absent from the text is taken from the base theme, including Id.
            Theme t = ThemeSerializer.FromText("Accent = #FF0000", baseTheme);
            Assert.Equal(Color.FromRgb(255, 0, 0), t.Accent);
            Assert.Equal(baseTheme.Text, t.Text);
            Assert.Equal(baseTheme.Id, t.Id);
        }

        [Fact]
        public void BlackOnWhiteHasFullContrast()
        {
            // These are compared to six decimal places: black on white gives the top ratio, 21,
            // and any colour on itself gives the bottom ratio, 1.
            Assert.Equal(21, ThemeContrast.Ratio(Colors.Black, Colors.White), 6);
            Assert.Equal(1, ThemeContrast.Ratio(Colors.Gray, Colors.Gray), 6);
        }
    }
}
