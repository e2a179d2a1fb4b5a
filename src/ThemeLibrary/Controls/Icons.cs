// Stand-in: the icon art of the first commit is missing. Every kind gets an empty geometry as a blank
// placeholder, so an Icon takes its place in the layout and draws nothing until the art is put back.
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>The geometry of each icon kind on the 24-unit grid of <see cref="Icon"/>.</summary>
    public static class Icons
    {
        /// <summary>The stroked lines of the icon.</summary>
        public static Geometry Get(IconKind kind)
        {
            return Geometry.Empty;
        }

        /// <summary>The filled parts of the icon.</summary>
        public static Geometry GetFill(IconKind kind)
        {
            return Geometry.Empty;
        }
    }
}
