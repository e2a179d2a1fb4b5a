using System.Windows;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>The signs of a message's meaning on a 20-unit grid: two frames and the marks drawn in them.</summary>
    public static class StatusGlyphs
    {
        public static Geometry Circle => new EllipseGeometry(new Point(10, 10), 8.5, 8.5);
        public static Geometry Triangle => Geometry.Parse("M10,2.5 L18.5,17.5 L1.5,17.5 Z");
        public static Geometry ErrorMark => Geometry.Parse("M7,7 L13,13 M13,7 L7,13");
        public static Geometry WarningMark => Geometry.Parse("M10,8 L10,12.5 M10,15 L10,15.1");
        public static Geometry QuestionMark => Geometry.Parse("M7.5,8 A2.5,2.5 0 1 1 11.3,10.1 C10.4,10.7 10,11.2 10,12.3 M10,14.6 L10,14.7");
        public static Geometry InfoMark => Geometry.Parse("M10,9.2 L10,14.5 M10,6.3 L10,6.4");
    }
}
