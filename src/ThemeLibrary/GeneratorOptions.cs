using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace ThemeLibrary {
    /// <summary>
    /// Options of the theme generator. A <c>null</c> field means: decided by the random seed.
    /// </summary>
    public sealed class GeneratorOptions {
        /// <summary>The random seed.
        /// <c>null</c>: truly random, every run yields a different theme.</summary>
        public int? Seed { get; set; }
        /// <summary>The way between the surface and the secondary and border tones.</summary>
        public ColorHarmony Harmony { get; set; }
        /// <summary>The hue family of the basis; <c>null</c>: picked at random.</summary>
        public ThemeFamily? Family { get; set; }
        /// <summary>The tone pair.</summary>
        public ThemeTone Tone { get; set; }
        /// <summary>An absolute hue, 0–360; if specified, it wins over <see cref="Family"/>.</summary>
        public double? BaseHue { get; set; }
    }
}
