/*
 * Builds a fixed catalogue of WPF colour, font and layout themes, exposes it as one list ordered
 * by group, and finds entries by id. Most themes come from one of five builders (Glass,
 * Instrument, Paper, Slab, Screen). Each builder fills its family's defaults and then runs a
 * per-theme lambda that assigns the rest, often through the Bg, Accent and Panel helpers. Other
 * themes start from an earlier theme through With; Codex does this for the Parchment colour
 * variants. Static fields initialize top to bottom, so a theme may only read themes declared above
 * it. The same rule is why the later themes are reached through More rather than through an array
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>
    /// Every public theme is a static readonly field built when the class is first used. The
    /// builders and helpers below run during that initialization, once per field, in the order the
    /// fields appear.
    /// </summary>
    public static class Themes
    {
        /// <summary>
        /// Group strings are both the display names and the keys that All groups by. The comparison
        /// is default string equality, so two themes share a group only when their strings match
        /// exactly. A new group appears in All at the position of its first theme.
        /// </summary>
        public const string GroupGlass = "Стекло";
        public const string GroupSteel = "Приборы";
        public const string GroupParchment = "Пергамент";
        public const string GroupStone = "Камень";
        public const string GroupGems = "Самоцветы";
        public const string GroupAncient = "Древние миры";
        public const string GroupMagic = "Магия и наука";
        public const string GroupMaterials = "Материалы";
        public const string GroupNature = "Природа";
        public const string GroupScreens = "Экраны";

        /// <summary>
        /// Serif is the text font list used by Paper and Slab. Parchment, Lapis, EmeraldTablet,
        /// Alchemy, TarotNouveau and TubeRadio spell out the same list literally, so editing this
        /// constant does not change those themes.
        /// </summary>
        private const string Serif = "Palatino Linotype, Georgia, Times New Roman";
        /// <summary>
        /// Mono is the MonoFont default in Instrument, Paper, Slab and Screen. Steel, Parchment,
        /// Lapis and the terminal and neon themes repeat the same string literally.
        /// </summary>
        private const string Mono = "Consolas, Segoe UI Symbol";
        private const string Geometric = "Bahnschrift, Segoe UI, Segoe UI Symbol";

        /// <summary>
        /// Backing cache for All. It stays null until All is first read and then holds the
        /// regrouped array.
        /// </summary>
        private static Theme[] all;

        /// <summary>
        /// Concatenates classic and More, then makes each Group's themes contiguous. Groups follow
        /// first appearance: Glass, Steel, Parchment, Stone, Gems, Ancient, Magic, Screens, then
        /// Nature (its first theme is Volcano) and Materials (Linen). Within a group the source
        /// order holds, so the list ends with Volcano, Dunes, Frost, TopoMap, Linen, Walnut,
        /// Leather, ArtDeco, Chalkboard.
        /// </summary>
        public static IReadOnlyList<Theme> All
        {
            // LINQ's GroupBy keeps groups in first-seen order and elements in source order, and
            // SelectMany flattens them back, so this is a stable regrouping. Nothing is dropped:
            // all 40 classic and 30 additional themes appear, 70 in total. The ?? assignment
            // builds the array on the first read; later reads return the same instance.
            get { return all ?? (all = classic.Concat(More()).GroupBy(t => t.Group).SelectMany(g => g).ToArray()); }
        }

        /// <summary>
        /// Returns the first theme in All whose Id matches the argument. It returns null for null,
        /// empty or whitespace input and for an id that matches nothing.
        /// </summary>
        public static Theme Find(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            // The argument is trimmed and compared with OrdinalIgnoreCase, so " acid " finds Acid.
            // The search walks All in its grouped order, and if two themes ever shared an Id, the
            // one earlier in that order would win. Reading All here also triggers the one-time
            // build of the cache.
            return All.FirstOrDefault(t =>
                string.Equals(t.Id, id.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds a Glass-family theme in GroupGlass with Orbs decor. The fifteen colour strings
        /// map in parameter order onto the three backgrounds, text, dim text, four accent colours,
        /// glow, three orb colours and the popup. Status colours, field colours, white Surface,
        /// Edge and TextOnAccent, and the Cambria body font are the same for every caller until its
        /// tweak changes them. Radii are not set here, so untweaked glass themes keep whatever
        /// Theme starts with.
        /// </summary>
        private static Theme Glass(string id, string name,
            string bg1, string bg2, string bg3, string text, string textDim,
            string accent, string accent2, string accentStart, string accentEnd,
            string glow, string orb1, string orb2, string orb3, string popup,
            Action<Theme> tweak = null)
        {
            var t = new Theme
            {
                Id = id,
                Name = name,
                Group = GroupGlass,
                Family = ThemeFamily.Glass,
                Decor = DecorKind.Orbs,
                Background1 = C(bg1),
                Background2 = C(bg2),
                Background3 = C(bg3),
                Text = C(text),
                TextDim = C(textDim),
                TextOnAccent = Colors.White,
                Accent = C(accent),
                Accent2 = C(accent2),
                AccentStart = C(accentStart),
                AccentEnd = C(accentEnd),
                Glow = C(glow),
                Success = C("#86EFAC"),
                Warning = C("#FCD34D"),
                Danger = C("#FCA5A5"),
                Surface = Colors.White,
                Edge = Colors.White,
                Field = C("#1FFFFFFF"),
                FieldEdge = C("#33FFFFFF"),
                Popup = C(popup),
                Orb1 = C(orb1),
                Orb2 = C(orb2),
                Orb3 = C(orb3),
                BodyFont = "Cambria, Segoe UI, Segoe UI Symbol"
            };
            // These three are assigned after the initializer because Selection and LcdText are
            // derived from Accent2. Color is a struct, so LcdText receives a copy of Accent2, and
            // Selection is Accent2 passed through WithAlpha with 64. A tweak that later changes
            // Accent2 leaves both at the original accent unless it sets them too.
            t.Selection = ColorMath.WithAlpha(t.Accent2, 64); t.Lcd = C("#55000000"); t.LcdText = t.Accent2;
            // The tweak is optional here, unlike in the other builders. It sees the fully derived
            // theme, so whatever it assigns wins; BlackGold, for example, replaces Selection, Lcd
            // and LcdText this way.
            if (tweak != null) tweak(t);
            return t;
        }

        /// <summary>
        /// Produces a Parchment variant that differs only in id, name and accent. The single colour
        /// becomes Accent, Glow and AccentStart, and AccentEnd is that colour passed through
        /// ColorMath.Darken with 0.25. Accent2, Selection, group, family, texture, frame and fonts
        /// stay as With supplies them from Parchment. Codex may only be used for fields declared
        /// after Parchment.
        /// </summary>
        private static Theme Codex(string id, string name, string accent)
        {
            // The accent is parsed once and assigned to four properties; each receives its own
            // copy because Color is a value type.
            var a = C(accent);
            return Parchment.With(t => { t.Id = id; t.Name = name; t.Accent = a; t.Glow = a;
                t.AccentStart = a; t.AccentEnd = ColorMath.Darken(a, 0.25); });
        }

        /// <summary>
        /// Alias for ColorMath.Parse that keeps the theme tables compact. Every colour string in
        /// the class passes through it while the static fields are being initialized.
        /// </summary>
        private static Color C(string hex)
        {
            return ColorMath.Parse(hex);
        }

        /// <summary>
        /// Returns the themes declared after classic. Those fields come later in the file, so an
        /// array field listing them would be built while they are still null. As a method, the list
        /// is read only from the All getter, after every static field has been assigned.
        /// </summary>
        private static Theme[] More()
        {
            // A new array is allocated on each call, but All caches its result, so this is
            // normally read once. A new theme must be listed here or in classic, otherwise neither
            // All nor Find can return it.
            return new[]
            {
                Aurora, Ocean, Carbon, Oscilloscope, Avionics, TubeRadio,
                Amethyst, RoseQuartz, Aquamarine, Jade, Granite, Volcano,
                Hellas, Arabesque, Sakura, Celtic, Runes,
                Linen, Walnut, Leather, ArtDeco, Chalkboard,
                Dunes, Frost, TopoMap,
                Cyberpunk, Blueprint, Synthwave, Hologram, Sonar
            };
        }

        /// <summary>
        /// Builds a Steel-family theme in GroupSteel with no decor, Segoe UI for the three text
        /// roles, the Mono list, and the size and radii of the hand-built Steel theme. Every colour
        /// is left for the tweak to assign; each caller does so, using Bg for the backgrounds.
        /// </summary>
        private static Theme Instrument(string id, string name, Action<Theme> tweak)
        {
            var t = new Theme
            {
                Id = id, Name = name, Group = GroupSteel, Family = ThemeFamily.Steel,
                Decor = DecorKind.None,
                Font = "Segoe UI, Segoe UI Symbol", HeadingFont = "Segoe UI, Segoe UI Symbol",
                BodyFont = "Segoe UI, Segoe UI Symbol", MonoFont = Mono, FontSize = 12.5,
                WindowRadius = 10, CardRadius = 6, ControlRadius = 5
            };
            // The tweak is invoked without a null check, so every caller must supply one; invoking
            // a null delegate throws NullReferenceException. The tweak runs after the defaults, so
            // its Font, Texture or Frame assignments replace them.
            tweak(t);
            return t;
        }

        /// <summary>
        /// Builds a light Parchment-family theme with Vignette decor, TripleLine frame, serif
        /// fonts, size 15 and radii of 2. The single background string fills all three background
        /// stops, so the page is flat. Text, accents, Surface, Edge, Popup and Lcd are left to the
        /// tweak. Field and FieldEdge get defaults that Frost, Hellas and Sakura replace; Linen,
        /// Arabesque and TopoMap replace only FieldEdge.
        /// </summary>
        private static Theme Paper(string id, string name, string group, TextureKind texture,
            string paper, string background, Action<Theme> tweak)
        {
            var t = new Theme
            {
                Id = id, Name = name, Group = group, Family = ThemeFamily.Parchment,
                Texture = texture, Decor = DecorKind.Vignette, Frame = FrameKind.TripleLine,
                IsDark = false,
                Paper = C(paper),
                Background1 = C(background), Background2 = C(background), Background3 = C(background),
                Success = C("#3E7A47"), Warning = C("#A87420"), Danger = C("#A83A2C"),
                Field = C("#40FFFFFF"), FieldEdge = C("#5C4229"),
                Font = Serif, HeadingFont = Serif, BodyFont = Serif, MonoFont = Mono, FontSize = 15,
                WindowRadius = 2, CardRadius = 2, ControlRadius = 2
            };
            // Same contract as Instrument: the tweak is required and runs last. Linen, Hellas and
            // others replace Decor and Frame here, and some also replace the serif fonts and
            // radii.
            tweak(t);
            return t;
        }

        /// <summary>
        /// Builds a Stone-family theme with Vignette decor, no frame, serif fonts, size 14.5 and
        /// small radii. Unlike Paper it leaves backgrounds, text, accents and panel colours unset.
        /// Each Slab caller fills the backgrounds with Bg and the panel colours with Panel inside
        /// its tweak. The status colour defaults stay unless a tweak reassigns them, as Runes and
        /// Chalkboard do.
        /// </summary>
        private static Theme Slab(string id, string name, string group, TextureKind texture,
            string paper, Action<Theme> tweak)
        {
            var t = new Theme
            {
                Id = id, Name = name, Group = group, Family = ThemeFamily.Stone,
                Texture = texture, Decor = DecorKind.Vignette, Frame = FrameKind.None,
                Paper = C(paper),
                Success = C("#A6E3A0"), Warning = C("#F2C46A"), Danger = C("#F29A8A"),
                Font = Serif, HeadingFont = Serif, BodyFont = Serif, MonoFont = Mono, FontSize = 14.5,
                WindowRadius = 4, CardRadius = 4, ControlRadius = 3
            };
            // Runs the required tweak after the defaults; a null tweak fails at this call.
            tweak(t);
            return t;
        }

        /// <summary>
        /// Builds a Terminal-family theme in GroupScreens with preset Field and Lcd colours, the
        /// Mono list, size 13 and rounded radii. Backgrounds, accents, Decor and fonts come from
        /// the tweak, and Blueprint and Hologram also replace the Field and Lcd presets. Edge and
        /// FieldEdge are not set here or by any Screen caller.
        /// </summary>
        private static Theme Screen(string id, string name, Action<Theme> tweak)
        {
            var t = new Theme
            {
                Id = id, Name = name, Group = GroupScreens, Family = ThemeFamily.Terminal,
                Field = C("#90000000"), Lcd = C("#C0000000"),
                MonoFont = Mono, FontSize = 13,
                WindowRadius = 14, CardRadius = 12, ControlRadius = 8
            };
            // The tweak runs last and is required, as in the other builders.
            tweak(t);
            return t;
        }

        /// <summary>
        /// Sets the three background stops in order. It is used in the Instrument, Slab and Screen
        /// tweaks, whose builders assign no backgrounds.
        /// </summary>
        private static void Bg(Theme t, string a, string b, string c)
        {
            t.Background1 = C(a);
            t.Background2 = C(b);
            t.Background3 = C(c);
        }

        /// <summary>
        /// Applies an accent triple for the Paper themes. AccentStart and Glow copy Accent,
        /// AccentEnd is the third argument, and Selection is Accent passed through WithAlpha with
        /// 85. Because it writes Selection, a tweak wanting another selection colour must assign it
        /// after this call. For Linen, "#2F4A8A" becomes Accent, AccentStart and Glow, and
        /// "#22376A" becomes AccentEnd.
        /// </summary>
        private static void Accent(Theme t, string accent, string accent2, string end)
        {
            t.Accent = C(accent);
            t.Accent2 = C(accent2);
            // AccentStart receives a copy of the value just parsed into Accent, so the two match
            // at this point; a later change to Accent does not move it.
            t.AccentStart = t.Accent;
            t.AccentEnd = C(end);
            t.Glow = t.Accent;
            t.Selection = ColorMath.WithAlpha(t.Accent, 85);
        }

        /// <summary>
        /// Sets the panel colours of the Slab themes and derives two more from the edge: FieldEdge
        /// is Edge passed through WithAlpha with 128, and Selection is Edge with 64. Any FieldEdge
        /// or Selection assigned before this call is overwritten. The arguments are, in order,
        /// surface, edge, field, popup, lcd and lcdText.
        /// </summary>
        private static void Panel(Theme t, string surface, string edge, string field,
            string popup, string lcd, string lcdText)
        {
            t.Surface = C(surface);
            t.Edge = C(edge);
            t.Field = C(field);
            // FieldEdge reads Edge, so it must follow the Edge assignment above.
            t.FieldEdge = ColorMath.WithAlpha(t.Edge, 128);
            t.Popup = C(popup);
            t.Selection = ColorMath.WithAlpha(t.Edge, 64);
            t.Lcd = C(lcd);
            t.LcdText = C(lcdText);
        }

        /// <summary>
        /// Emerald has no tweak, so it keeps every Glass default: Orbs decor, white Surface and
        /// Edge, and Selection and LcdText taken from its Accent2 "#5EE0B5".
        /// </summary>
        public static readonly Theme Emerald = Glass("Emerald", "Изумруд и золото",
            "#06140F", "#0C2B22", "#1E1808", "#F5EFDD", "#A9B8A8",
            "#F4C95D", "#5EE0B5", "#0F8F74", "#C9921A",
            "#5EE0B5", "#8010B981", "#70F59E0B", "#70E0785A", "#F20C241D");

        public static readonly Theme Indigo = Glass("Indigo", "Индиго",
            "#050926", "#0B1452", "#0D1A66", "#F1EEFF", "#ABA8D2",
            "#F2C96B", "#8FB8FF", "#4B35B8", "#C9921A",
            "#8FB8FF", "#704F6BFF", "#603B82F6", "#506366F1", "#F20E1030");

        /// <summary>
        /// Garnet's tweak runs after Glass has copied Accent2 "#EF4444" into LcdText, and it
        /// replaces that with "#F5C451". Selection is not reassigned and stays derived from
        /// "#EF4444". Only WindowRadius is set, so the card and control radii stay at Theme's
        /// starting values.
        /// </summary>
        public static readonly Theme Garnet = Glass("Garnet", "Гранат и золото",
            "#1E0609", "#330B12", "#170406", "#FFF1E4", "#C9A99A",
            "#F5C451", "#EF4444", "#B91C1C", "#D4A017",
            "#F5C451", "#90B91C1C", "#80D4A017", "#709F1239", "#F5260709",
            t =>
            {
                t.Surface = C("#FFE4D0");
                t.Edge = C("#F5C451");
                t.Danger = C("#F87171");
                t.Warning = C("#FB923C");
                t.LcdText = C("#F5C451");
                t.WindowRadius = 22;
            });

        /// <summary>
        /// Cosmos combines the Orbs and Stars decor values and sets all three radii, which Glass
        /// itself never sets.
        /// </summary>
        public static readonly Theme Cosmos = Glass("Cosmos", "Космос",
            "#0B1128", "#161040", "#0A2A3A", "#E9F2FF", "#93A8C8",
            "#7FE7FF", "#9A6BFF", "#2F8FC8", "#6B4BD0",
            "#3FD0FF", "#909A6BFF", "#803FD0FF", "#607FE7FF", "#F0141A3A",
            t =>
            {
                t.Decor = DecorKind.Orbs | DecorKind.Stars;
                t.Warning = C("#FFD98A");
                t.Danger = C("#FF8FA3");
                t.LcdText = C("#7FE7FF");
                t.WindowRadius = 18; t.CardRadius = 14; t.ControlRadius = 9;
            });

        /// <summary>
        /// Nebula changes only decor and radii, so its colours and derived Selection and LcdText
        /// are exactly what Glass produced from its arguments.
        /// </summary>
        public static readonly Theme Nebula = Glass("Nebula", "Фиолетовый космос",
            "#0B0420", "#1A0A3A", "#07021A", "#F3ECFF", "#A89CC8",
            "#D4B0FF", "#FF8AD8", "#6D28D9", "#DB2777",
            "#B388FF", "#707C3AED", "#60DB2777", "#504F46E5", "#F2140A30",
            t =>
            {
                t.Decor = DecorKind.Orbs | DecorKind.Stars;
                t.WindowRadius = 20; t.CardRadius = 16; t.ControlRadius = 10;
            });

        /// <summary>
        /// Dream is untweaked like Emerald; its LcdText and Selection come from Accent2 "#A78BFA".
        /// </summary>
        public static readonly Theme Dream = Glass("Dream", "Сновидение",
            "#0B0E26", "#1A1242", "#081A2E", "#EAF0FF", "#9AA6C8",
            "#7DD3FC", "#A78BFA", "#8B5CF6", "#38BDF8",
            "#7DD3FC", "#807C3AED", "#700EA5E9", "#70DB2777", "#F2141338");

        /// <summary>
        /// BlackGold's tweak drops the Orbs decor that Glass sets and turns off Animated. It runs
        /// after Glass derived Selection, Lcd and LcdText, so its own values for those stand. It
        /// also replaces Field, FieldEdge, fonts and radii, leaving little of the Glass panel
        /// defaults.
        /// </summary>
        public static readonly Theme BlackGold = Glass("BlackGold", "Чёрное золото",
            "#111111", "#090909", "#000000", "#FFFFFF", "#B8B0A0",
            "#C6A959", "#A9821E", "#D8BC6E", "#A9821E",
            "#C6A959", "#00000000", "#00000000", "#00000000", "#F2141414",
            t =>
            {
                t.Decor = DecorKind.None;
                t.Animated = false;
                t.TextOnAccent = C("#1A1405");
                t.Edge = C("#C6A959");
                t.Surface = C("#FFFFFF");
                t.Field = C("#B31A1A1A");
                t.FieldEdge = C("#66C6A959");
                t.Lcd = C("#CC101010");
                t.LcdText = C("#C6A959");
                t.Selection = C("#40C6A959");
                t.Font = "Segoe UI, Segoe UI Historic, Segoe UI Symbol";
                t.BodyFont = "Segoe UI, Segoe UI Historic, Segoe UI Symbol";
                t.HeadingFont = "Segoe UI Light, Segoe UI, Segoe UI Historic";
                t.FontSize = 14;
                t.WindowRadius = 16; t.CardRadius = 10; t.ControlRadius = 7;
            });

        /// <summary>
        /// Spectrum sets the largest radii in the catalogue, 26, 20 and 14, together with its own
        /// Edge and status colours.
        /// </summary>
        public static readonly Theme Spectrum = Glass("Spectrum", "Спектр",
            "#0E1122", "#151A2E", "#1D1446", "#EDF0FF", "#ABB6D2",
            "#3ED8F5", "#FE7AC2", "#18B4E8", "#B347E0",
            "#19DDF3", "#B019DDF3", "#A0FE7AC2", "#80FFD579", "#F2151A2E",
            t =>
            {
                t.Decor = DecorKind.Orbs | DecorKind.Stars;
                t.Edge = C("#9FD8FF");
                t.Success = C("#53F4BE");
                t.Warning = C("#FFD579");
                t.Danger = C("#FA718C");
                t.WindowRadius = 26; t.CardRadius = 20; t.ControlRadius = 14;
            });

        /// <summary>
        /// Steel is built by hand rather than through Instrument, but it uses the same fonts, size
        /// and radii. Acid and Synth derive from it through With, so a change here reaches them
        /// wherever their lambdas do not assign the same property.
        /// </summary>
        public static readonly Theme Steel = new Theme
        {
            Id = "Steel", Name = "Сталь и ЖК", Group = GroupSteel, Family = ThemeFamily.Steel,
            Decor = DecorKind.None,
            Background1 = C("#4E5570"), Background2 = C("#3E4460"), Background3 = C("#363B52"),
            Text = C("#DDE0EA"), TextDim = C("#9CA2BA"), TextOnAccent = C("#231200"),
            Accent = C("#7EC8E8"), Accent2 = C("#EE8822"), AccentStart = C("#FFB45A"), AccentEnd = C("#C4650C"),
            Glow = C("#7EC8E8"),
            Success = C("#44DD77"), Warning = C("#EE8822"), Danger = C("#FF4F6A"),
            Surface = C("#5C6380"), Edge = C("#8D96B8"), Field = C("#1A2038"), FieldEdge = C("#0B1020"),
            Popup = C("#F01A2038"), Selection = C("#2A3558"),
            Lcd = C("#1A2038"), LcdText = C("#7EC8E8"),
            Font = "Segoe UI, Segoe UI Symbol", HeadingFont = "Segoe UI, Segoe UI Symbol",
            BodyFont = "Segoe UI, Segoe UI Symbol", MonoFont = "Consolas, Segoe UI Symbol", FontSize = 12.5,
            WindowRadius = 10, CardRadius = 6, ControlRadius = 5
        };

        /// <summary>
        /// Acid is declared after Steel, which it reads. Its lambda reassigns every colour Steel
        /// sets but keeps Steel's group, family, fonts and radii as With supplies them.
        /// </summary>
        public static readonly Theme Acid = Steel.With(t =>
        {
            t.Id = "Acid"; t.Name = "Кислотный ЖК";
            t.Background1 = C("#1C2444"); t.Background2 = C("#141B36"); t.Background3 = C("#0D1228");
            t.Text = C("#39FF14"); t.TextDim = C("#27A80F"); t.TextOnAccent = C("#04210A");
            t.Accent = C("#39FF14"); t.Accent2 = C("#39FF14");
            t.AccentStart = C("#8CFF6E"); t.AccentEnd = C("#1FAE06"); t.Glow = C("#39FF14");
            t.Success = C("#39FF14"); t.Warning = C("#FFB000"); t.Danger = C("#FF4F6A");
            t.Surface = C("#34406A"); t.Edge = C("#5A6A99");
            t.Field = C("#0A1A12"); t.FieldEdge = C("#050C10");
            t.Popup = C("#F00A1A12"); t.Selection = C("#173A2A");
            t.Lcd = C("#0A1A12"); t.LcdText = C("#39FF14");
        });

        // Пергамент и гранат — светлая тема.
        public static readonly Theme Parchment = new Theme
        {
            Id = "Parchment", Name = "Пергамент — гранат", Group = GroupParchment, Family = ThemeFamily.Parchment,
            Texture = TextureKind.Parchment, Decor = DecorKind.Vignette, Frame = FrameKind.TripleLine,
            IsDark = false,
            Background1 = C("#DCC48F"), Background2 = C("#DCC48F"), Background3 = C("#DCC48F"),
            Paper = C("#EAD8B0"),
            Text = C("#2A1A0E"), TextDim = C("#5C4229"), TextOnAccent = C("#FFF6DC"),
            Accent = C("#8E1D3B"), Accent2 = C("#8A6A42"),
            AccentStart = C("#8E1D3B"), AccentEnd = C("#6A1229"), Glow = C("#8E1D3B"),
            Success = C("#56753A"), Warning = C("#C28B2C"), Danger = C("#A2381F"),
            Surface = C("#FFF6DC"), Edge = C("#B8955A"),
            Field = C("#30FFFFFF"), FieldEdge = C("#5C4229"), Popup = C("#F3E6C3"),
            Selection = C("#66C9A96E"),
            Lcd = C("#F3E6C3"), LcdText = C("#2A1A0E"),
            Font = "Palatino Linotype, Georgia, Times New Roman", HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
            BodyFont = "Palatino Linotype, Georgia, Times New Roman", MonoFont = "Consolas, Segoe UI Symbol", FontSize = 15,
            WindowRadius = 2, CardRadius = 2, ControlRadius = 2
        };

        // Пергамент — цветовые вариации.
        public static readonly Theme ParchmentTerracotta = Codex("ParchmentTerracotta", "Пергамент — терракота", "#8A3E16");
        /// <summary>
        /// Each variant here passes one colour through Codex. For ParchmentAzure, "#1E4D78" becomes
        /// Accent, Glow and AccentStart, and its darkened form becomes AccentEnd.
        /// </summary>
        public static readonly Theme ParchmentAzure = Codex("ParchmentAzure", "Пергамент — ночная лазурь", "#1E4D78");
        public static readonly Theme ParchmentAmethyst = Codex("ParchmentAmethyst", "Пергамент — аметист", "#5A2D6B");
        public static readonly Theme ParchmentBronze = Codex("ParchmentBronze", "Пергамент — бронза", "#7A4E0E");
        public static readonly Theme ParchmentOlive = Codex("ParchmentOlive", "Пергамент — олива", "#4B5B1C");
        public static readonly Theme ParchmentWine = Codex("ParchmentWine", "Пергамент — вино", "#5E2A2A");
        public static readonly Theme ParchmentTurquoise = Codex("ParchmentTurquoise", "Пергамент — бирюза", "#1B6F7A");
        public static readonly Theme ParchmentJade = Codex("ParchmentJade", "Пергамент — нефрит", "#175A52");
        public static readonly Theme ParchmentGreen = Codex("ParchmentGreen", "Пергамент — зелень", "#355E3B");
        public static readonly Theme ParchmentSlate = Codex("ParchmentSlate", "Пергамент — сине-серый", "#2F4A6E");
        public static readonly Theme ParchmentIndigo = Codex("ParchmentIndigo", "Пергамент — тёмный индиго", "#27296E");

        // Лазурит, бирюза и золото.
        public static readonly Theme Lapis = new Theme
        {
            Id = "Lapis", Name = "Лазурит и бирюза", Group = GroupStone, Family = ThemeFamily.Stone,
            Texture = TextureKind.Lapis, Decor = DecorKind.Vignette, Frame = FrameKind.TripleLine,
            Background1 = C("#0E1E5C"), Background2 = C("#15297A"), Background3 = C("#0A1648"),
            Paper = C("#1F3C9C"),
            Text = C("#A6F2E8"), TextDim = C("#6FB8B2"), TextOnAccent = C("#1A1405"),
            Accent = C("#40E0D0"), Accent2 = C("#E6C35C"),
            AccentStart = C("#F2D98A"), AccentEnd = C("#B8902E"), Glow = C("#40E0D0"),
            Success = C("#7EE8A0"), Warning = C("#E6C35C"), Danger = C("#FF8FA3"),
            Surface = C("#06123A"), Edge = C("#40E0D0"),
            Field = C("#C0061030"), FieldEdge = C("#8040E0D0"), Popup = C("#F20A1850"),
            Selection = C("#4040E0D0"),
            Lcd = C("#B0040A26"), LcdText = C("#E6C35C"),
            Font = "Palatino Linotype, Georgia, Times New Roman", HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
            BodyFont = "Palatino Linotype, Georgia, Times New Roman", MonoFont = "Consolas, Segoe UI Symbol", FontSize = 14.5,
            WindowRadius = 4, CardRadius = 4, ControlRadius = 3
        };

        /// <summary>
        /// Ruby is built through Glass, but its tweak moves it to GroupGems while it keeps the
        /// Glass family and Orbs decor. It is the first Gems theme in classic, after Lapis, so Gems
        /// is the fifth group in All.
        /// </summary>
        public static readonly Theme Ruby = Glass("Ruby", "Рубин",
            "#1A0308", "#3A0714", "#12020A", "#FFEFF2", "#C9A0AA",
            "#FF6F8A", "#FFD27F", "#B3123A", "#E0405E",
            "#FF4D6D", "#A0E0115F", "#80FF6B8A", "#60B80F3D", "#F22A0610",
            t =>
            {
                t.Group = GroupGems;
                t.Surface = C("#FFE0E6"); t.Edge = C("#FF9FB2"); t.Danger = C("#FF9E9E");
            });

        /// <summary>
        /// Sapphire adds Stars to the decor and sets a new Edge. Selection and LcdText remain
        /// derived from its Accent2 "#D6E2F5".
        /// </summary>
        public static readonly Theme Sapphire = Glass("Sapphire", "Сапфир",
            "#020A24", "#06205C", "#031236", "#EEF4FF", "#9FB2D6",
            "#8DB8FF", "#D6E2F5", "#1D4ED8", "#3B82F6",
            "#5B9BFF", "#802563EB", "#603B82F6", "#500EA5E9", "#F2081636",
            t =>
            {
                t.Group = GroupGems;
                t.Decor = DecorKind.Orbs | DecorKind.Stars;
                t.Edge = C("#C7D8F5");
            });

        /// <summary>
        /// Amber changes only group, Surface, Edge and TextOnAccent, so Selection and LcdText stay
        /// derived from Accent2 "#FFD98A".
        /// </summary>
        public static readonly Theme Amber = Glass("Amber", "Янтарь",
            "#1C0F02", "#3A2206", "#140A01", "#FFF4E0", "#CDB08A",
            "#FFB547", "#FFD98A", "#C2610C", "#F59E0B",
            "#FFB547", "#A0F59E0B", "#80D97706", "#60FBBF24", "#F2241404",
            t =>
            {
                t.Group = GroupGems;
                t.Surface = C("#FFE8C8"); t.Edge = C("#FFC870"); t.TextOnAccent = C("#1C0F02");
            });

        /// <summary>
        /// Obsidian gains a Texture and a Paper colour, which Glass never sets, and combines Orbs
        /// with Vignette decor while staying in the Glass family.
        /// </summary>
        public static readonly Theme Obsidian = Glass("Obsidian", "Обсидиан",
            "#0B0B0F", "#131318", "#08080B", "#EDEFF5", "#9A9FB0",
            "#C7B8FF", "#7FE7D8", "#5B4B8A", "#2F7F7A",
            "#A6A0FF", "#40A78BFA", "#3040E0D0", "#30F472B6", "#F20E0E13",
            t =>
            {
                t.Group = GroupGems; t.Texture = TextureKind.Obsidian; t.Paper = C("#141418");
                t.Decor = DecorKind.Orbs | DecorKind.Vignette;
            });

        // Изумрудная скрижаль.
        public static readonly Theme EmeraldTablet = new Theme
        {
            Id = "EmeraldTablet", Name = "Изумрудная скрижаль", Group = GroupGems, Family = ThemeFamily.Stone,
            Texture = TextureKind.Obsidian, Decor = DecorKind.Vignette, Frame = FrameKind.DoubleGold,
            Background1 = C("#04170F"), Background2 = C("#0A2A1C"), Background3 = C("#03110B"),
            Paper = C("#0E3324"),
            Text = C("#E6F7EC"), TextDim = C("#94BFA6"), TextOnAccent = C("#1A1405"),
            Accent = C("#50E3A4"), Accent2 = C("#E8C46A"),
            AccentStart = C("#F2D98A"), AccentEnd = C("#B8902E"), Glow = C("#50E3A4"),
            Success = C("#86EFAC"), Warning = C("#E8C46A"), Danger = C("#FCA5A5"),
            Surface = C("#03140D"), Edge = C("#50E3A4"),
            Field = C("#C0021008"), FieldEdge = C("#8050E3A4"), Popup = C("#F2062016"),
            Selection = C("#4050E3A4"),
            Lcd = C("#B0020C07"), LcdText = C("#E8C46A"),
            Font = "Palatino Linotype, Georgia, Times New Roman", HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
            BodyFont = "Palatino Linotype, Georgia, Times New Roman", FontSize = 14.5,
            WindowRadius = 4, CardRadius = 4, ControlRadius = 3
        };

        /// <summary>
        /// Malachite reads EmeraldTablet, which is declared above it. It changes texture, paper,
        /// text and accent-related colours, but EmeraldTablet's AccentStart, AccentEnd,
        /// backgrounds, Field, Popup and Lcd stay as With supplies them.
        /// </summary>
        public static readonly Theme Malachite = EmeraldTablet.With(t =>
        {
            t.Id = "Malachite"; t.Name = "Малахит"; t.Texture = TextureKind.Malachite;
            t.Paper = C("#1E7A4E"); t.Text = C("#EFFFF6"); t.TextDim = C("#A6D8BD");
            t.Accent = C("#9FF0C8"); t.Accent2 = C("#F2D48A"); t.Glow = C("#9FF0C8");
            t.Surface = C("#022015"); t.Edge = C("#9FF0C8");
            t.FieldEdge = C("#909FF0C8"); t.Selection = C("#409FF0C8"); t.LcdText = C("#F2D48A");
        });

        // Древние миры на основе пергамента: папирус, средневековая рукопись, японская тушь, мрамор.
        public static readonly Theme Egypt = Parchment.With(t =>
        {
            // The chained assignment gives Background1 and Background3 one colour, and Background2
            // is then set to the same value, so all three stops match as in Parchment. Surface,
            // Selection, fonts and status colours are not touched and carry over from Parchment.
            t.Id = "Egypt"; t.Name = "Египет"; t.Group = GroupAncient;
            t.Texture = TextureKind.Papyrus; t.Frame = FrameKind.Egyptian; t.Paper = C("#DCC48E");
            t.Background1 = t.Background3 = C("#D2B77E"); t.Background2 = C("#D2B77E");
            t.Text = C("#2A1C0C"); t.TextDim = C("#5E4526");
            t.Accent = C("#1F4FA0"); t.Accent2 = C("#B8862B");
            t.AccentStart = C("#1F4FA0"); t.AccentEnd = C("#163A78"); t.Glow = C("#1F4FA0");
            t.Popup = C("#EFE0B8"); t.Lcd = C("#EFE0B8"); t.Edge = C("#A88650");
        });

        /// <summary>
        /// Manuscript changes only frame, paper, backgrounds, text and accents. Texture, Edge,
        /// Popup, Lcd and Selection stay Parchment's.
        /// </summary>
        public static readonly Theme Manuscript = Parchment.With(t =>
        {
            t.Id = "Manuscript"; t.Name = "Средневековая рукопись"; t.Group = GroupAncient;
            t.Frame = FrameKind.DoubleGold; t.Paper = C("#EFE2C2");
            t.Background1 = t.Background3 = C("#E4D3AC"); t.Background2 = C("#E4D3AC");
            t.Text = C("#241709"); t.TextDim = C("#5A4428");
            t.Accent = C("#A82A18"); t.Accent2 = C("#B8892B");
            t.AccentStart = C("#A82A18"); t.AccentEnd = C("#7E1D10"); t.Glow = C("#A82A18");
        });

        public static readonly Theme JapaneseInk = Parchment.With(t =>
        {
            t.Id = "JapaneseInk"; t.Name = "Японская тушь"; t.Group = GroupAncient;
            // Decor None drops Parchment's vignette, and the Seal frame replaces TripleLine.
            t.Texture = TextureKind.Washi; t.Decor = DecorKind.None; t.Frame = FrameKind.Seal;
            t.Paper = C("#F3EEE3"); t.Background1 = t.Background3 = C("#EDE6D8"); t.Background2 = C("#EDE6D8");
            t.Text = C("#1C1B19"); t.TextDim = C("#5E5A52");
            t.Accent = C("#B5322A"); t.Accent2 = C("#6E6A62");
            t.AccentStart = C("#B5322A"); t.AccentEnd = C("#8C241E"); t.Glow = C("#B5322A");
            t.Surface = C("#FFFFFF"); t.Edge = C("#B9B0A0"); t.Popup = C("#FAF6EE"); t.Lcd = C("#FAF6EE");
            t.Selection = C("#40B5322A");
            t.Font = "Yu Mincho, Palatino Linotype, Georgia";
            // HeadingFont and BodyFont copy Font, so they must be assigned after it. MonoFont is
            // not touched and stays Parchment's.
            t.HeadingFont = t.Font; t.BodyFont = t.Font;
        });

        /// <summary>
        /// Marble overrides almost every colour, including the status colours and Field, but its
        /// fonts remain Parchment's serif list.
        /// </summary>
        public static readonly Theme Marble = Parchment.With(t =>
        {
            t.Id = "Marble"; t.Name = "Белый мрамор"; t.Group = GroupAncient;
            t.Texture = TextureKind.Marble; t.Decor = DecorKind.None; t.Frame = FrameKind.DoubleGold;
            t.Paper = C("#F4F2EE");
            t.Background1 = t.Background3 = C("#ECE9E3"); t.Background2 = C("#ECE9E3");
            t.Text = C("#222222"); t.TextDim = C("#5E5A54");
            t.Accent = C("#7A5A14"); t.Accent2 = C("#C9A24B");
            t.AccentStart = C("#8C6A1F"); t.AccentEnd = C("#6A4E10"); t.Glow = C("#C9A24B");
            t.Success = C("#3F7A4A"); t.Warning = C("#A8791C"); t.Danger = C("#A83A2C");
            t.Surface = C("#FFFFFF"); t.Edge = C("#CFC6B5"); t.Field = C("#80FFFFFF");
            t.FieldEdge = C("#8C8578"); t.Popup = C("#FFFFFF"); t.Lcd = C("#FFFFFF");
            t.Selection = C("#40C9A24B");
        });

        // Магия и наука — алхимическая лаборатория, астролябия и карта Таро в стиле ар-нуво.
        public static readonly Theme Alchemy = new Theme
        {
            Id = "Alchemy", Name = "Алхимическая лаборатория", Group = GroupMagic, Family = ThemeFamily.Stone,
            Texture = TextureKind.Brass, Decor = DecorKind.Vignette, Frame = FrameKind.Riveted,
            Background1 = C("#2A1D0C"), Background2 = C("#3A2912"), Background3 = C("#1E1408"),
            Paper = C("#7A5C2C"),
            Text = C("#F8EDD2"), TextDim = C("#E2CFA8"), TextOnAccent = C("#1A1004"),
            Accent = C("#6FD1B4"), Accent2 = C("#E8944A"),
            AccentStart = C("#F0B070"), AccentEnd = C("#B8601E"), Glow = C("#6FD1B4"),
            Success = C("#8FE3A0"), Warning = C("#F2C46A"), Danger = C("#FF8F7A"),
            Surface = C("#170F05"), Edge = C("#6FD1B4"),
            Field = C("#C0100A04"), FieldEdge = C("#806FD1B4"), Popup = C("#F21C1206"),
            Selection = C("#406FD1B4"),
            Lcd = C("#C00C0703"), LcdText = C("#6FD1B4"),
            Font = "Palatino Linotype, Georgia, Times New Roman", HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
            BodyFont = "Palatino Linotype, Georgia, Times New Roman", FontSize = 14.5,
            WindowRadius = 6, CardRadius = 4, ControlRadius = 3
        };

        /// <summary>
        /// Astrolabe adds PolarGrid to the vignette. Alchemy's backgrounds, Field, Popup, Lcd and
        /// fonts stay as With supplies them.
        /// </summary>
        public static readonly Theme Astrolabe = Alchemy.With(t =>
        {
            t.Id = "Astrolabe"; t.Name = "Астролябия"; t.Decor = DecorKind.Vignette | DecorKind.PolarGrid;
            t.Frame = FrameKind.Engraved; t.Paper = C("#3A2A12");
            t.Text = C("#F4E6C4"); t.TextDim = C("#BDA878");
            t.Accent = C("#8FC4F0"); t.Accent2 = C("#E6C06A");
            t.AccentStart = C("#F2D98A"); t.AccentEnd = C("#B8902E"); t.Glow = C("#8FC4F0");
            t.Surface = C("#120C04"); t.Edge = C("#E6C06A");
            t.FieldEdge = C("#80E6C06A"); t.Selection = C("#408FC4F0"); t.LcdText = C("#E6C06A");
        });

        /// <summary>
        /// TarotNouveau is a Stone-family theme placed in the Magic group; Group and Family are set
        /// independently, and only Group decides where a theme sits in All.
        /// </summary>
        public static readonly Theme TarotNouveau = new Theme
        {
            Id = "TarotNouveau", Name = "Таро ар-нуво", Group = GroupMagic, Family = ThemeFamily.Stone,
            Texture = TextureKind.Obsidian, Decor = DecorKind.Vignette, Frame = FrameKind.ArtNouveau,
            Background1 = C("#0E0B08"), Background2 = C("#16110B"), Background3 = C("#090705"),
            Paper = C("#15110C"),
            Text = C("#F5E9CC"), TextDim = C("#BBA67A"), TextOnAccent = C("#1A1305"),
            Accent = C("#E8C66A"), Accent2 = C("#F3DFA6"),
            AccentStart = C("#F3DFA6"), AccentEnd = C("#B8902E"), Glow = C("#E8C66A"),
            Success = C("#A7E3A0"), Warning = C("#F2C46A"), Danger = C("#F29A8A"),
            Surface = C("#0A0806"), Edge = C("#E8C66A"),
            Field = C("#C0060403"), FieldEdge = C("#80E8C66A"), Popup = C("#F2120E09"),
            Selection = C("#40E8C66A"),
            Lcd = C("#C0060403"), LcdText = C("#E8C66A"),
            Font = "Palatino Linotype, Georgia, Times New Roman", HeadingFont = "Palatino Linotype, Georgia, Times New Roman",
            BodyFont = "Palatino Linotype, Georgia, Times New Roman", FontSize = 14.5,
            WindowRadius = 4, CardRadius = 4, ControlRadius = 3
        };

        // Экраны — терминалы и неон.
        public static readonly Theme TerminalAmber = new Theme
        {
            Id = "TerminalAmber", Name = "Терминал — янтарь", Group = GroupScreens, Family = ThemeFamily.Terminal,
            Decor = DecorKind.Vignette | DecorKind.Scanlines, Animated = false,
            Background1 = C("#0A0700"), Background2 = C("#120C02"), Background3 = C("#060400"),
            Text = C("#FFB000"), TextDim = C("#B27B00"), TextOnAccent = C("#1A1000"),
            Accent = C("#FFB000"), Accent2 = C("#FFD27A"),
            AccentStart = C("#FFC23D"), AccentEnd = C("#E09200"), Glow = C("#FFB000"),
            Success = C("#C8FF6A"), Warning = C("#FFD27A"), Danger = C("#FF6A3D"),
            Surface = C("#1A1204"), Field = C("#90000000"), Popup = C("#F20E0900"),
            Selection = C("#40FFB000"), Lcd = C("#C0000000"), LcdText = C("#FFB000"),
            Font = "Consolas, Segoe UI Symbol", HeadingFont = "Consolas, Segoe UI Symbol",
            BodyFont = "Consolas, Segoe UI Symbol", MonoFont = "Consolas, Segoe UI Symbol", FontSize = 13,
            WindowRadius = 2, CardRadius = 2, ControlRadius = 2
        };

        /// <summary>
        /// TerminalGreen derives from TerminalAmber: LcdText follows the new green, while Lcd is
        /// not reassigned and stays TerminalAmber's. Neither theme sets Edge or FieldEdge, so those
        /// keep Theme's starting values.
        /// </summary>
        public static readonly Theme TerminalGreen = TerminalAmber.With(t =>
        {
            t.Id = "TerminalGreen"; t.Name = "Терминал — зелёный";
            t.Background1 = C("#010A03"); t.Background2 = C("#021206"); t.Background3 = C("#000602");
            t.Text = C("#33FF66"); t.TextDim = C("#1FA046"); t.TextOnAccent = C("#001A08");
            t.Accent = C("#33FF66"); t.Accent2 = C("#A6FFBF");
            t.AccentStart = C("#5CFF85"); t.AccentEnd = C("#1FCC4A"); t.Glow = C("#33FF66");
            t.Success = C("#A6FFBF"); t.Warning = C("#E8FF6A"); t.Danger = C("#FF5C5C");
            t.Surface = C("#041A0A"); t.Popup = C("#F2020E05"); t.Selection = C("#4033FF66");
            t.LcdText = C("#33FF66");
        });

        /// <summary>
        /// Neon is built by hand, although its Field, Lcd, MonoFont, size and radii equal the
        /// Screen builder's presets. It is the last classic theme in the Screens group.
        /// </summary>
        public static readonly Theme Neon = new Theme
        {
            Id = "Neon", Name = "Неон", Group = GroupScreens, Family = ThemeFamily.Terminal,
            Decor = DecorKind.Stars | DecorKind.Grid,
            Background1 = C("#07020F"), Background2 = C("#0D0420"), Background3 = C("#050110"),
            Text = C("#F4E8FF"), TextDim = C("#A596C2"), TextOnAccent = C("#16001C"),
            Accent = C("#FF3BD8"), Accent2 = C("#22E4FF"),
            AccentStart = C("#FF3BD8"), AccentEnd = C("#9B30FF"), Glow = C("#FF3BD8"),
            Success = C("#5CFFB0"), Warning = C("#FFE45C"), Danger = C("#FF5C7A"),
            Surface = C("#12062A"), Field = C("#90000000"), Popup = C("#F20C0420"),
            Selection = C("#40FF3BD8"), Lcd = C("#C0000000"), LcdText = C("#22E4FF"),
            Font = "Segoe UI, Segoe UI Symbol", HeadingFont = "Segoe UI Light, Segoe UI",
            BodyFont = "Segoe UI", MonoFont = "Consolas, Segoe UI Symbol", FontSize = 13,
            WindowRadius = 14, CardRadius = 12, ControlRadius = 8
        };

        /// <summary>
        /// Synth also derives from Steel and adds the Aluminium texture, Riveted frame and Paper
        /// colour that Steel lacks. It follows Acid in classic, so the Steel group in All starts
        /// Steel, Acid, Synth.
        /// </summary>
        public static readonly Theme Synth = Steel.With(t =>
        {
            t.Id = "Synth"; t.Name = "Синтезатор";
            // Texture and Frame are assigned here because Steel's initializer sets neither.
            t.Texture = TextureKind.Aluminium; t.Frame = FrameKind.Riveted;
            t.Paper = C("#2C2F35");
            t.Background1 = C("#2A2D33"); t.Background2 = C("#24272C"); t.Background3 = C("#1E2025");
            t.Text = C("#D8DCE3"); t.TextDim = C("#8E94A0"); t.TextOnAccent = C("#1A0C00");
            t.Accent = C("#FFA040"); t.Accent2 = C("#FF8A1F");
            t.AccentStart = C("#FFB870"); t.AccentEnd = C("#D96A0A"); t.Glow = C("#FF8A1F");
            t.Success = C("#7CFF6B"); t.Warning = C("#FFC23D"); t.Danger = C("#FF4B4B");
            t.Surface = C("#3A3E46"); t.Edge = C("#5E6470");
            t.Field = C("#140C05"); t.FieldEdge = C("#05080C");
            t.Popup = C("#F0140C05"); t.Selection = C("#3A2A1A");
            t.Lcd = C("#1A0E04"); t.LcdText = C("#FFA040");
        });

        /// <summary>
        /// Lists the 40 themes declared above, in the order All keeps within each group. Fields
        /// initialize in textual order, so any later-declared theme added here would be stored as
        /// null; such themes belong in More.
        /// </summary>
        private static readonly Theme[] classic =
        {
            Emerald, Indigo, Garnet, Cosmos, Nebula, Dream, BlackGold, Spectrum,
            Steel, Acid, Synth,
            Parchment, ParchmentTerracotta, ParchmentAzure, ParchmentAmethyst,
            ParchmentBronze, ParchmentOlive, ParchmentWine, ParchmentTurquoise,
            ParchmentJade, ParchmentGreen, ParchmentSlate, ParchmentIndigo,
            Lapis, Ruby, Sapphire, Amber, Obsidian, EmeraldTablet, Malachite,
            Egypt, Manuscript, JapaneseInk, Marble,
            Alchemy, Astrolabe, TarotNouveau,
            TerminalAmber, TerminalGreen, Neon
        };

        // Дополнительные темы.
        public static readonly Theme Aurora = Glass("Aurora", "Северное сияние",
            "#03121C", "#06283A", "#0A1030", "#E8FFF8", "#9CC4BC",
            "#6CFFC4", "#B69CFF", "#19C78A", "#5B3FD0",
            "#6CFFC4", "#A019D98A", "#A08B5CF6", "#80C026D3", "#F2061E2A",
            t => { t.Decor = DecorKind.Orbs | DecorKind.Stars; t.Edge = C("#B8FFE6"); t.WindowRadius = 22; t.CardRadius = 16; t.ControlRadius = 10; });

        /// <summary>
        /// Ocean replaces the Glass Warning with its own Accent2 value "#F2D49B" and adds Waves to
        /// the decor.
        /// </summary>
        public static readonly Theme Ocean = Glass("Ocean", "Глубина океана",
            "#021526", "#04304A", "#010C1A", "#E6F6FF", "#8FB3C8",
            "#5FD4F4", "#F2D49B", "#0E7FA8", "#0A4A7A",
            "#5FD4F4", "#800EA5E9", "#6014B8A6", "#401E40AF", "#F2042036",
            t => { t.Decor = DecorKind.Orbs | DecorKind.Waves; t.Edge = C("#A8E6FF"); t.Warning = C("#F2D49B"); });

        /// <summary>
        /// Gem themes from More follow classic's gem themes in All, so Amethyst comes right after
        /// Malachite.
        /// </summary>
        public static readonly Theme Amethyst = Glass("Amethyst", "Аметист",
            "#140823", "#2A1046", "#0D0518", "#F6EEFF", "#B9A4D6",
            "#C79BFF", "#E9D6FF", "#8B3FD9", "#5B1F9E",
            "#B57BFF", "#909333EA", "#70C084FC", "#506D28D9", "#F21A0B2E",
            t => { t.Group = GroupGems; t.Decor = DecorKind.Orbs | DecorKind.Hexagons; t.Edge = C("#D8B8FF"); t.Surface = C("#F3E8FF"); });

        /// <summary>
        /// RoseQuartz combines Orbs with FlowerOfLife decor and replaces Surface, Edge and Danger;
        /// Selection and LcdText stay derived from its Accent2 "#FFD9C2".
        /// </summary>
        public static readonly Theme RoseQuartz = Glass("RoseQuartz", "Розовый кварц",
            "#1F0B14", "#3A1626", "#160810", "#FFF0F5", "#D3A9B8",
            "#FFA8C8", "#FFD9C2", "#D9467F", "#9E2756",
            "#FF8FB8", "#90EC4899", "#70F9A8D4", "#50FB7185", "#F22A0F1C",
            t => { t.Group = GroupGems; t.Decor = DecorKind.Orbs | DecorKind.FlowerOfLife; t.Edge = C("#FFC8DA"); t.Surface = C("#FFE6EE"); t.Danger = C("#FF9E9E"); });

        /// <summary>
        /// Aquamarine joins Gems with Stars added to the orbs; its remaining colours are the
        /// Glass-derived ones.
        /// </summary>
        public static readonly Theme Aquamarine = Glass("Aquamarine", "Аквамарин",
            "#061A2A", "#0C3A52", "#04121E", "#EEFBFF", "#A2C6D4",
            "#8EEBFF", "#E2EEF4", "#1C9CC0", "#0E6488",
            "#8EEBFF", "#700EA5E9", "#6067E8F9", "#40BAE6FD", "#F2072438",
            t => { t.Group = GroupGems; t.Decor = DecorKind.Orbs | DecorKind.Stars; t.Edge = C("#C8F5F2"); });

        /// <summary>
        /// Instrument leaves every colour unset, so Carbon's tweak supplies all of them, with Bg
        /// for the backgrounds.
        /// </summary>
        public static readonly Theme Carbon = Instrument("Carbon", "Карбон", t =>
        {
            t.Texture = TextureKind.Carbon; t.Paper = C("#1E2024");
            Bg(t, "#1C1E22", "#16181B", "#101114");
            t.Text = C("#E6E8EC"); t.TextDim = C("#9AA0AA"); t.TextOnAccent = Colors.White;
            t.Accent = C("#FF4A4A"); t.Accent2 = C("#FF4A4A");
            t.AccentStart = C("#FF6A5A"); t.AccentEnd = C("#C41818"); t.Glow = C("#FF3B3B");
            t.Success = C("#4ADE80"); t.Warning = C("#FBBF24"); t.Danger = C("#FF5C5C");
            t.Surface = C("#2C2F35"); t.Edge = C("#4A4F58");
            t.Field = C("#0E0F11"); t.FieldEdge = C("#000000"); t.Popup = C("#F0141518");
            t.Selection = C("#4A1E22");
            t.Lcd = C("#0C0D0F"); t.LcdText = C("#FF6A5A");
            // HeadingFont and BodyFont copy Font, so they follow its assignment.
            t.Font = "Bahnschrift, Segoe UI, Segoe UI Symbol"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
        });

        /// <summary>
        /// Oscilloscope adds a texture, Circuit decor and Riveted frame on top of Instrument's
        /// plain, decor-free default.
        /// </summary>
        public static readonly Theme Oscilloscope = Instrument("Oscilloscope", "Осциллограф", t =>
        {
            t.Texture = TextureKind.Aluminium; t.Paper = C("#3A4A44");
            t.Decor = DecorKind.Circuit; t.Frame = FrameKind.Riveted;
            Bg(t, "#34433E", "#2C3A35", "#25312D");
            t.Text = C("#E2ECE6"); t.TextDim = C("#A2B4AA"); t.TextOnAccent = C("#221500");
            t.Accent = C("#7CFFB2"); t.Accent2 = C("#F2C14E");
            t.AccentStart = C("#FFD97A"); t.AccentEnd = C("#C48A12"); t.Glow = C("#7CFFB2");
            t.Success = C("#7CFFB2"); t.Warning = C("#F2C14E"); t.Danger = C("#FF6B6B");
            t.Surface = C("#4A5C55"); t.Edge = C("#7D948A");
            t.Field = C("#06140D"); t.FieldEdge = C("#020805"); t.Popup = C("#F006140D");
            t.Selection = C("#14402A");
            t.Lcd = C("#06140D"); t.LcdText = C("#7CFFB2");
        });

        /// <summary>
        /// Avionics adds no texture, decor or frame, so it keeps Instrument's plain look and
        /// changes only colours and fonts.
        /// </summary>
        public static readonly Theme Avionics = Instrument("Avionics", "Кабина пилота", t =>
        {
            Bg(t, "#2B2F36", "#23272D", "#1B1E23");
            t.Text = C("#F2F4F7"); t.TextDim = C("#A3AAB5"); t.TextOnAccent = C("#1F1300");
            t.Accent = C("#4FE3FF"); t.Accent2 = C("#FFB020");
            t.AccentStart = C("#FFC94D"); t.AccentEnd = C("#D98E00"); t.Glow = C("#4FE3FF");
            t.Success = C("#3DFF7A"); t.Warning = C("#FFB020"); t.Danger = C("#FF4646");
            t.Surface = C("#3A3F48"); t.Edge = C("#5D6573");
            t.Field = C("#050708"); t.FieldEdge = C("#000000"); t.Popup = C("#F00A0C0F");
            t.Selection = C("#1C3A48");
            t.Lcd = C("#040A06"); t.LcdText = C("#3DFF7A");
            t.Font = "Bahnschrift, Segoe UI, Segoe UI Symbol"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
        });

        /// <summary>
        /// TubeRadio uses "#5A3418" for both Paper and Background1. It replaces Instrument's Segoe
        /// fonts with the serif list and its size 12.5 with 13.5.
        /// </summary>
        public static readonly Theme TubeRadio = Instrument("TubeRadio", "Ламповый приёмник", t =>
        {
            t.Texture = TextureKind.Wood; t.Paper = C("#5A3418");
            t.Decor = DecorKind.Vignette; t.Frame = FrameKind.Riveted;
            Bg(t, "#5A3418", "#4A2A12", "#3A200C");
            t.Text = C("#F7E9D0"); t.TextDim = C("#D2B48C"); t.TextOnAccent = C("#2A1600");
            t.Accent = C("#FFB347"); t.Accent2 = C("#E0C27A");
            t.AccentStart = C("#FFCB7A"); t.AccentEnd = C("#C77A1A"); t.Glow = C("#FFB347");
            t.Success = C("#9BE08A"); t.Warning = C("#FFC94D"); t.Danger = C("#FF7A5C");
            t.Surface = C("#6B4423"); t.Edge = C("#B08A5A");
            t.Field = C("#1C1006"); t.FieldEdge = C("#0A0602"); t.Popup = C("#F01C1006");
            t.Selection = C("#5A3A12");
            t.Lcd = C("#201204"); t.LcdText = C("#FFB347");
            t.Font = "Palatino Linotype, Georgia, Times New Roman"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
            t.FontSize = 13.5;
        });

        /// <summary>
        /// Linen replaces Paper's Vignette and TripleLine with no decor and a Stitched frame. It is
        /// the first Materials theme in More, so Materials is the last group in All.
        /// </summary>
        public static readonly Theme Linen = Paper("Linen", "Лён", GroupMaterials, TextureKind.Linen,
            "#E4DCCB", "#E0D7C4", t =>
            {
                t.Decor = DecorKind.None; t.Frame = FrameKind.Stitched;
                t.Text = C("#1F2433"); t.TextDim = C("#4E5568"); t.TextOnAccent = Colors.White;
                // Accent also sets Selection from "#2F4A8A", and the tweak does not reassign it
                // afterwards.
                Accent(t, "#2F4A8A", "#A0522D", "#22376A");
                t.Surface = C("#FFFDF7"); t.Edge = C("#B8AD96"); t.FieldEdge = C("#6E6656");
                // LcdText copies the Text value assigned above, so this line must follow it.
                t.Popup = C("#F6F1E6"); t.Lcd = C("#F6F1E6"); t.LcdText = t.Text;
                t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI, Segoe UI Symbol"; t.FontSize = 14;
                t.WindowRadius = 8; t.CardRadius = 6; t.ControlRadius = 5;
            });

        /// <summary>
        /// Dunes adds Contours to Paper's vignette and keeps Paper's Field and FieldEdge defaults.
        /// </summary>
        public static readonly Theme Dunes = Paper("Dunes", "Дюны", GroupNature, TextureKind.Sand,
            "#E2C48E", "#DDBE88", t =>
            {
                t.Decor = DecorKind.Vignette | DecorKind.Contours; t.Frame = FrameKind.None;
                t.Text = C("#2E1E0E"); t.TextDim = C("#5E4426"); t.TextOnAccent = C("#FFF6E8");
                Accent(t, "#A4471E", "#7A5A30", "#8A3614");
                t.Surface = C("#FFF5E2"); t.Edge = C("#B89564");
                t.Popup = C("#F5E7C8"); t.Lcd = C("#F5E7C8"); t.LcdText = t.Text;
                t.WindowRadius = 10; t.CardRadius = 8; t.ControlRadius = 6;
            });

        /// <summary>
        /// Frost uses Hexagons without the vignette and replaces every status and field colour.
        /// </summary>
        public static readonly Theme Frost = Paper("Frost", "Иней", GroupNature, TextureKind.Frost,
            "#DCE8F0", "#D6E4EE", t =>
            {
                t.Decor = DecorKind.Hexagons; t.Frame = FrameKind.DoubleGold;
                t.Text = C("#0F2238"); t.TextDim = C("#3D5670"); t.TextOnAccent = Colors.White;
                Accent(t, "#1F5FA8", "#7C93AC", "#174A86");
                t.Success = C("#2E7D5B"); t.Warning = C("#A0701A"); t.Danger = C("#B03A48");
                t.Surface = Colors.White; t.Edge = C("#A9BBCB"); t.Field = C("#60FFFFFF");
                t.FieldEdge = C("#5A6F86"); t.Popup = C("#F4F8FB"); t.Lcd = C("#F4F8FB"); t.LcdText = t.Text;
                t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI, Segoe UI Symbol"; t.FontSize = 14;
                t.WindowRadius = 10; t.CardRadius = 8; t.ControlRadius = 6;
            });

        /// <summary>
        /// Hellas puts a Paper-built theme into the Ancient group with a Meander frame. Popup and
        /// Lcd are plain white.
        /// </summary>
        public static readonly Theme Hellas = Paper("Hellas", "Эллада", GroupAncient, TextureKind.Marble,
            "#F2F0EB", "#EAE7E0", t =>
            {
                t.Decor = DecorKind.None; t.Frame = FrameKind.Meander;
                t.Text = C("#1E2430"); t.TextDim = C("#555C68"); t.TextOnAccent = Colors.White;
                Accent(t, "#1F4E8C", "#B08A3A", "#173E72");
                t.Success = C("#3F7A4A"); t.Warning = C("#A8791C"); t.Danger = C("#A83A2C");
                t.Surface = Colors.White; t.Edge = C("#CBC3B2"); t.Field = C("#80FFFFFF");
                t.FieldEdge = C("#8C8578"); t.Popup = Colors.White; t.Lcd = Colors.White; t.LcdText = t.Text;
            });

        /// <summary>
        /// Arabesque keeps Paper's Field default but replaces FieldEdge.
        /// </summary>
        public static readonly Theme Arabesque = Paper("Arabesque", "Арабеска", GroupAncient, TextureKind.Parchment,
            "#EFE3C8", "#E8DBBE", t =>
            {
                t.Decor = DecorKind.Vignette | DecorKind.FlowerOfLife; t.Frame = FrameKind.Arabesque;
                t.Text = C("#1E1A2E"); t.TextDim = C("#4E4560"); t.TextOnAccent = Colors.White;
                Accent(t, "#0F6B6B", "#A87B2A", "#0B5252");
                t.Surface = C("#FFF8E8"); t.Edge = C("#BFA77A"); t.FieldEdge = C("#6A5A3E");
                t.Popup = C("#F6ECD6"); t.Lcd = C("#F6ECD6"); t.LcdText = t.Text;
            });

        /// <summary>
        /// Sakura sets Font first and copies it into HeadingFont and BodyFont, like JapaneseInk;
        /// MonoFont stays Paper's Mono.
        /// </summary>
        public static readonly Theme Sakura = Paper("Sakura", "Сакура", GroupAncient, TextureKind.Washi,
            "#F6EFEC", "#F0E6E2", t =>
            {
                t.Decor = DecorKind.Waves; t.Frame = FrameKind.Seal;
                t.Text = C("#2A1C22"); t.TextDim = C("#66545C"); t.TextOnAccent = Colors.White;
                Accent(t, "#C2456E", "#7A6A70", "#9E3256");
                t.Success = C("#4A7A52"); t.Warning = C("#A8791C"); t.Danger = C("#B5322A");
                t.Surface = Colors.White; t.Edge = C("#D2BFC4"); t.Field = C("#80FFFFFF");
                t.FieldEdge = C("#8A7880"); t.Popup = C("#FCF7F6"); t.Lcd = C("#FCF7F6"); t.LcdText = t.Text;
                t.Font = "Yu Mincho, Palatino Linotype, Georgia"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
            });

        /// <summary>
        /// Celtic keeps Paper's vignette, Field and FieldEdge and changes the frame and colours.
        /// </summary>
        public static readonly Theme Celtic = Paper("Celtic", "Кельтская рукопись", GroupAncient, TextureKind.Parchment,
            "#E8D9B4", "#DECB9E", t =>
            {
                t.Decor = DecorKind.Vignette; t.Frame = FrameKind.Celtic;
                t.Text = C("#22180C"); t.TextDim = C("#574428"); t.TextOnAccent = C("#FFF6DC");
                Accent(t, "#1E6B3A", "#A87E2A", "#16532C");
                t.Surface = C("#FFF6DC"); t.Edge = C("#B8955A");
                t.Popup = C("#F3E6C3"); t.Lcd = C("#F3E6C3"); t.LcdText = t.Text;
            });

        /// <summary>
        /// TopoMap replaces the vignette with Contours and restates Paper's TripleLine frame.
        /// </summary>
        public static readonly Theme TopoMap = Paper("TopoMap", "Карта местности", GroupNature, TextureKind.Parchment,
            "#E4E0C6", "#DCD7B9", t =>
            {
                t.Decor = DecorKind.Contours; t.Frame = FrameKind.TripleLine;
                t.Text = C("#1F2A1C"); t.TextDim = C("#4C5A44"); t.TextOnAccent = C("#FFFBEA");
                Accent(t, "#8A4B1C", "#3D6E8A", "#6E3A12");
                t.Surface = C("#FFFBEA"); t.Edge = C("#A8A280"); t.FieldEdge = C("#55604A");
                t.Popup = C("#F2EEDB"); t.Lcd = C("#F2EEDB"); t.LcdText = t.Text;
                t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Semilight, Segoe UI"; t.BodyFont = "Segoe UI, Segoe UI Symbol"; t.FontSize = 14;
                t.WindowRadius = 3; t.CardRadius = 3; t.ControlRadius = 3;
            });

        /// <summary>
        /// Runes is a Stone-family theme in the Ancient group. The tweak sets its own status
        /// colours before Panel, which leaves them untouched.
        /// </summary>
        public static readonly Theme Runes = Slab("Runes", "Руны", GroupAncient, TextureKind.Slate, "#2C333B", t =>
        {
            t.Frame = FrameKind.Runic;
            Bg(t, "#2A3038", "#323A44", "#20262D");
            t.Text = C("#E4ECF2"); t.TextDim = C("#9EABB8"); t.TextOnAccent = C("#10161C");
            t.Accent = C("#8FD3FF"); t.Accent2 = C("#C8D2DC");
            t.AccentStart = C("#DCE4EC"); t.AccentEnd = C("#8E9AA8"); t.Glow = C("#8FD3FF");
            t.Success = C("#8FE3A8"); t.Warning = C("#F2D27A"); t.Danger = C("#FF9A8A");
            // Panel is called after the accents. Its edge "#8FD3FF", which equals Accent, also
            // produces the derived FieldEdge and Selection.
            Panel(t, "#151A20", "#8FD3FF", "#C0101418", "#F21A2028", "#B00C1014", "#C8D2DC");
        });

        /// <summary>
        /// Walnut assigns no status colours, so Slab's Success, Warning and Danger defaults remain.
        /// </summary>
        public static readonly Theme Walnut = Slab("Walnut", "Орех и латунь", GroupMaterials, TextureKind.Wood, "#4A2A16", t =>
        {
            t.Frame = FrameKind.DoubleGold;
            Bg(t, "#3E2312", "#4A2A16", "#2E190C");
            t.Text = C("#F6E8D2"); t.TextDim = C("#CDB08C"); t.TextOnAccent = C("#1F1404");
            t.Accent = C("#F0C060"); t.Accent2 = C("#D9A84E");
            t.AccentStart = C("#F2D08A"); t.AccentEnd = C("#B8862E"); t.Glow = C("#F0C060");
            Panel(t, "#1E1108", "#D9A84E", "#C0140B05", "#F2241509", "#C0120A04", "#F0C060");
        });

        /// <summary>
        /// Danger is assigned before Panel and survives because Panel sets only panel colours. The
        /// font assignments come after Panel and copy Font into HeadingFont and BodyFont.
        /// </summary>
        public static readonly Theme Leather = Slab("Leather", "Кожаный переплёт", GroupMaterials, TextureKind.Leather, "#4A1E16", t =>
        {
            t.Frame = FrameKind.Stitched;
            Bg(t, "#3A160F", "#4A1E16", "#2A0F0A");
            t.Text = C("#F8E9DA"); t.TextDim = C("#D2AE98"); t.TextOnAccent = C("#1F1404");
            t.Accent = C("#E8C27A"); t.Accent2 = C("#D8B26A");
            t.AccentStart = C("#F0D08E"); t.AccentEnd = C("#B8902E"); t.Glow = C("#E8C27A");
            t.Danger = C("#FFA08A");
            Panel(t, "#1C0905", "#D8B26A", "#C0120604", "#F2240C08", "#C0100503", "#E8C27A");
            t.Font = "Georgia, Palatino Linotype, Times New Roman"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
        });

        /// <summary>
        /// ArtDeco uses TextureKind.None and a WindowRadius of 0, the smallest radius in the
        /// catalogue.
        /// </summary>
        public static readonly Theme ArtDeco = Slab("ArtDeco", "Ар-деко", GroupMaterials, TextureKind.None, "#0E2A24", t =>
        {
            t.Frame = FrameKind.ArtDeco;
            Bg(t, "#0A1F1A", "#0E2A24", "#061411");
            t.Text = C("#F4EBD2"); t.TextDim = C("#BFB28E"); t.TextOnAccent = C("#1A1305");
            t.Accent = C("#E2C275"); t.Accent2 = C("#D4AF5A");
            t.AccentStart = C("#F0D99A"); t.AccentEnd = C("#B08A2E"); t.Glow = C("#E2C275");
            t.Success = C("#9FE3B0");
            Panel(t, "#04100D", "#D4AF5A", "#C0030C0A", "#F2081A16", "#C0030C0A", "#E2C275");
            t.Font = "Bahnschrift, Segoe UI, Segoe UI Symbol"; t.BodyFont = t.Font; t.HeadingFont = "Bahnschrift Light, Segoe UI Light, Segoe UI";
            t.WindowRadius = 0; t.CardRadius = 2; t.ControlRadius = 2;
        });

        /// <summary>
        /// Slab sets no orb colours; only Glass does, and so do Volcano's own assignments below.
        /// This tweak therefore supplies Orb1 to Orb3 when it turns on Orbs decor.
        /// </summary>
        public static readonly Theme Volcano = Slab("Volcano", "Вулкан", GroupNature, TextureKind.Granite, "#2A2422", t =>
        {
            t.Decor = DecorKind.Orbs | DecorKind.Vignette; t.Frame = FrameKind.None;
            t.Orb1 = C("#40FF5A1F"); t.Orb2 = C("#70FF6A1F"); t.Orb3 = C("#30FFB060");
            Bg(t, "#221C1A", "#2A2422", "#181312");
            t.Text = C("#F5E6DC"); t.TextDim = C("#BFA79A"); t.TextOnAccent = C("#1F0A00");
            t.Accent = C("#FF7A2E"); t.Accent2 = C("#FFB060");
            t.AccentStart = C("#FF9A4A"); t.AccentEnd = C("#D0401A"); t.Glow = C("#FF7A2E");
            t.Warning = C("#FFC24D"); t.Danger = C("#FF6B5B");
            Panel(t, "#120E0D", "#FF7A2E", "#C00C0909", "#F21C1614", "#C00A0707", "#FFB060");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI, Segoe UI Symbol";
            t.WindowRadius = 8; t.CardRadius = 6; t.ControlRadius = 5;
        });

        /// <summary>
        /// Jade is a Stone-family theme placed in Gems, and it is the last theme of that group in
        /// All.
        /// </summary>
        public static readonly Theme Jade = Slab("Jade", "Нефрит", GroupGems, TextureKind.Marble, "#1F5A44", t =>
        {
            t.Frame = FrameKind.DoubleGold;
            Bg(t, "#0E2E22", "#14402F", "#0A2219");
            t.Text = C("#ECFFF4"); t.TextDim = C("#B4DCC6"); t.TextOnAccent = C("#1A1405");
            t.Accent = C("#B4F7D2"); t.Accent2 = C("#E8D08A");
            t.AccentStart = C("#F2D98A"); t.AccentEnd = C("#B8902E"); t.Glow = C("#9FF2C4");
            Panel(t, "#04140E", "#9FF2C4", "#C0021008", "#F2082418", "#B0020C07", "#E8D08A");
        });

        /// <summary>
        /// Granite is the only More theme in the Stone group, so in All it follows Lapis.
        /// </summary>
        public static readonly Theme Granite = Slab("Granite", "Гранит и медь", GroupStone, TextureKind.Granite, "#55524E", t =>
        {
            t.Frame = FrameKind.Engraved;
            Bg(t, "#4A4744", "#55524E", "#3A3836");
            t.Text = C("#F7F4EF"); t.TextDim = C("#DAD3C9"); t.TextOnAccent = C("#1F0E04");
            t.Accent = C("#F6B080"); t.Accent2 = C("#E09060");
            t.AccentStart = C("#F2B48A"); t.AccentEnd = C("#B0602A"); t.Glow = C("#F0A070");
            Panel(t, "#1A1918", "#E09060", "#C0141312", "#F2282624", "#C0100F0E", "#F6B080");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI, Segoe UI Symbol";
        });

        /// <summary>
        /// Chalkboard keeps Slab's empty frame. Panel's edge "#F2F2EC", which equals Text, also
        /// produces its FieldEdge and Selection.
        /// </summary>
        public static readonly Theme Chalkboard = Slab("Chalkboard", "Школьная доска", GroupMaterials, TextureKind.Slate, "#28332E", t =>
        {
            Bg(t, "#25302B", "#2C3833", "#1E2723");
            t.Text = C("#F2F2EC"); t.TextDim = C("#B8C0B8"); t.TextOnAccent = C("#1F1A04");
            t.Accent = C("#FFE58A"); t.Accent2 = C("#9FD3FF");
            t.AccentStart = C("#FFF0B0"); t.AccentEnd = C("#E0C050"); t.Glow = C("#FFE58A");
            t.Success = C("#B8F0A0"); t.Warning = C("#FFD27A"); t.Danger = C("#FFA0A0");
            Panel(t, "#151C19", "#F2F2EC", "#C0101512", "#F21E2723", "#C00C100E", "#FFE58A");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.BodyFont = t.Font; t.HeadingFont = "Segoe Print, Segoe UI";
            t.WindowRadius = 4; t.CardRadius = 4; t.ControlRadius = 4;
        });

        /// <summary>
        /// Cyberpunk keeps the Screen presets for Field and Lcd and sets the same zero window
        /// radius as ArtDeco.
        /// </summary>
        public static readonly Theme Cyberpunk = Screen("Cyberpunk", "Киберпанк", t =>
        {
            t.Decor = DecorKind.Vignette | DecorKind.Circuit;
            Bg(t, "#0A0A12", "#12101E", "#06060C");
            t.Text = C("#F0F4FF"); t.TextDim = C("#9AA2C0"); t.TextOnAccent = C("#14120A");
            t.Accent = C("#FCEE0A"); t.Accent2 = C("#00F0FF");
            t.AccentStart = C("#FCEE0A"); t.AccentEnd = C("#E0C800"); t.Glow = C("#FCEE0A");
            t.Success = C("#3DFFA0"); t.Warning = C("#FF9F1C"); t.Danger = C("#FF2A6D");
            t.Surface = C("#16142A"); t.Popup = C("#F20E0C1A");
            t.Selection = C("#40FCEE0A"); t.LcdText = C("#00F0FF");
            t.Font = "Bahnschrift, Segoe UI, Segoe UI Symbol"; t.HeadingFont = t.Font; t.BodyFont = t.Font;
            t.WindowRadius = 0; t.CardRadius = 2; t.ControlRadius = 2;
        });

        /// <summary>
        /// Blueprint is one of two Screen themes that replace both the Field and Lcd presets.
        /// </summary>
        public static readonly Theme Blueprint = Screen("Blueprint", "Чертёж", t =>
        {
            t.Decor = DecorKind.Vignette | DecorKind.FlowerOfLife;
            Bg(t, "#123A6E", "#0F3260", "#0B2850");
            t.Text = C("#F2F7FF"); t.TextDim = C("#B5C8E6"); t.TextOnAccent = C("#0B2850");
            t.Accent = C("#9FD8FF"); t.Accent2 = C("#FFFFFF");
            t.AccentStart = C("#E8F2FF"); t.AccentEnd = C("#B8D0F0"); t.Glow = C("#9FD8FF");
            t.Success = C("#9FFFC8"); t.Warning = C("#FFE08A"); t.Danger = C("#FFA0A8");
            t.Surface = C("#1A4A82"); t.Field = C("#40000820"); t.Popup = C("#F20F3260");
            t.Selection = C("#409FD8FF");
            t.Lcd = C("#60001030"); t.LcdText = C("#FFFFFF");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Bahnschrift Light, Segoe UI Light"; t.BodyFont = "Segoe UI, Segoe UI Symbol";
        });

        /// <summary>
        /// Synthwave uses the same Stars and Grid decor pair as Neon and keeps the Screen Field and
        /// Lcd presets.
        /// </summary>
        public static readonly Theme Synthwave = Screen("Synthwave", "Синтвейв", t =>
        {
            t.Decor = DecorKind.Stars | DecorKind.Grid;
            Bg(t, "#140626", "#2A0A3E", "#0A0318");
            t.Text = C("#FFF0FA"); t.TextDim = C("#C9A4D6"); t.TextOnAccent = C("#1F0418");
            t.Accent = C("#FF6EC7"); t.Accent2 = C("#FFB347");
            t.AccentStart = C("#FF6EC7"); t.AccentEnd = C("#FF8A3D"); t.Glow = C("#FF6EC7");
            t.Success = C("#6CFFD0"); t.Warning = C("#FFD86E"); t.Danger = C("#FF5C7A");
            t.Surface = C("#22093A"); t.Popup = C("#F2180630");
            t.Selection = C("#40FF6EC7"); t.LcdText = C("#FFB347");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI";
            t.WindowRadius = 12; t.CardRadius = 10; t.ControlRadius = 6;
        });

        /// <summary>
        /// Hologram combines Scanlines with Hexagons and replaces the Field and Lcd presets.
        /// </summary>
        public static readonly Theme Hologram = Screen("Hologram", "Голограмма", t =>
        {
            t.Decor = DecorKind.Scanlines | DecorKind.Hexagons;
            Bg(t, "#020C14", "#04182A", "#010810");
            t.Text = C("#D8F6FF"); t.TextDim = C("#7FB0C4"); t.TextOnAccent = C("#001018");
            t.Accent = C("#4FE0FF"); t.Accent2 = C("#9AFFF0");
            t.AccentStart = C("#6FE8FF"); t.AccentEnd = C("#1FA8D8"); t.Glow = C("#4FE0FF");
            t.Success = C("#7DFFB8"); t.Warning = C("#FFE07A"); t.Danger = C("#FF6A8A");
            t.Surface = C("#062238"); t.Field = C("#90000810"); t.Popup = C("#F2041828");
            t.Selection = C("#404FE0FF"); t.Lcd = C("#C0000408"); t.LcdText = C("#9AFFF0");
            t.Font = "Segoe UI, Segoe UI Symbol"; t.HeadingFont = "Segoe UI Light, Segoe UI"; t.BodyFont = "Segoe UI";
            t.WindowRadius = 6; t.CardRadius = 4; t.ControlRadius = 3;
        });

        /// <summary>
        /// Sonar turns off Animated, as TerminalAmber does. It is the last entry of More and
        /// therefore the last theme of the Screens group in All.
        /// </summary>
        public static readonly Theme Sonar = Screen("Sonar", "Сонар", t =>
        {
            t.Decor = DecorKind.Vignette | DecorKind.Scanlines | DecorKind.PolarGrid; t.Animated = false;
            Bg(t, "#010A08", "#02140F", "#000504");
            t.Text = C("#5CFFE0"); t.TextDim = C("#2E9E8A"); t.TextOnAccent = C("#001A14");
            t.Accent = C("#5CFFE0"); t.Accent2 = C("#C8FFF4");
            t.AccentStart = C("#8CFFEA"); t.AccentEnd = C("#2CC8A8"); t.Glow = C("#5CFFE0");
            t.Success = C("#C8FFF4"); t.Warning = C("#E8FF6A"); t.Danger = C("#FF6A5C");
            t.Surface = C("#03201A"); t.Popup = C("#F202100C"); t.Selection = C("#405CFFE0");
            t.LcdText = C("#5CFFE0");
            t.Font = "Consolas, Segoe UI Symbol"; t.HeadingFont = "Consolas, Segoe UI Symbol"; t.BodyFont = "Consolas, Segoe UI Symbol";
            t.WindowRadius = 2; t.CardRadius = 2; t.ControlRadius = 2;
        });
    }
}
