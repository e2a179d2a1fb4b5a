/*
 * Holds one theme's look as mutable properties: identity, mode flags, three kind selections, a
 * palette of WPF colors, font fallback lists, a font size and three corner radii. A color with no
 * default starts as default(Color), with every channel zero, which is fully transparent. Variants
 * are built by copying a theme through With instead of editing it in place.
 */
using System.Windows.Media;

namespace ThemeLibrary {
    public sealed class Theme {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public ThemeFamily Family { get; set; }
        public bool Animated { get; set; } = true;
        public bool IsDark { get; set; } = true;

        public TextureKind Texture { get; set; }
        public DecorKind Decor { get; set; }
        public FrameKind Frame { get; set; }

        public Color Background1 { get; set; }
        public Color Background2 { get; set; }
        public Color Background3 { get; set; }
        public Color Text { get; set; }
        public Color TextDim { get; set; }
        public Color TextOnAccent { get; set; } = Colors.White;
        public Color Accent { get; set; }
        public Color Accent2 { get; set; }
        public Color AccentStart { get; set; }
        public Color AccentEnd { get; set; }
        public Color Glow { get; set; }
        public Color Success { get; set; }
        public Color Warning { get; set; }
        public Color Danger { get; set; }
        public Color Surface { get; set; } = Colors.White;
        public Color Field { get; set; }
        public Color FieldEdge { get; set; }
        public Color Popup { get; set; }
        public Color Selection { get; set; }
        public Color Edge { get; set; } = Colors.White;
        public Color Lcd { get; set; }
        public Color LcdText { get; set; }
        public Color Orb1 { get; set; }
        public Color Orb2 { get; set; }
        public Color Orb3 { get; set; }
        public Color Paper { get; set; }

        /// <summary>
        /// Each font value is a comma-separated fallback list in the form WPF FontFamily accepts,
        /// so a glyph missing from the first family is looked up in the next one.
        /// </summary>
        public string Font { get; set; } = "Segoe UI, Segoe UI Symbol";
        public string HeadingFont { get; set; } = "Segoe UI Light, Segoe UI, Segoe UI Symbol";
        public string BodyFont { get; set; } = "Segoe UI, Segoe UI Symbol";
        public string MonoFont { get; set; } = "Consolas, Segoe UI Symbol";
        public double FontSize { get; set; } = 13;
        public double WindowRadius { get; set; } = 24;
        public double CardRadius { get; set; } = 18;
        public double ControlRadius { get; set; } = 12;

        /// <summary>
        /// MemberwiseClone makes a shallow copy: reassigning any property on the copy leaves the
        /// original untouched, though reference-typed values are shared by both.
        /// </summary>
        public Theme Clone() { return (Theme)MemberwiseClone(); }
        /// <summary>
        /// Returns the changed copy and never the receiver, and a null change yields a plain clone.
        /// For example, dark.With(t =&gt; t.Accent = Colors.Red) gives a theme equal to dark except
        /// for Accent.
        /// </summary>
        public Theme With(System.Action<Theme> change) {
            Theme copy = Clone();
            if (change != null) change(copy);
            return copy;
        }
        /// <summary>
        /// Falls back to Id when Name is null, and returns null when both are null.
        /// </summary>
        public override string ToString() { return Name ?? Id; }
    }
}
