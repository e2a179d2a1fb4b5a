/*
 * Holds one coloured band of a gauge: a From..To range, a level and an optional brush that
 * overrides the level's theme colour. Every property setter raises PropertyChanged, even when the
 * value is unchanged, so a watcher can react to edits. From may be greater than To; the gauge
 * sorts the ends before drawing.
 */
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>A coloured value band of a <see cref="Gauge"/>, defined as a From..To range.</summary>
    public class GaugeZone : INotifyPropertyChanged
    {
        private double from;
        private double to;
        private Brush brush;
        private GaugeZoneLevel level;

        public GaugeZone() { }
        /// <summary>
        /// Sets the fields directly, so constructing a zone raises no change notifications, and
        /// Brush stays null so the level's colour applies.
        /// </summary>
        public GaugeZone(double from, double to, GaugeZoneLevel level)
        {
            this.from = from;
            this.to = to;
            this.level = level;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double From
        {
            get { return from; }
            set { from = value; Raise("From"); }
        }

        public double To
        {
            get { return to; }
            set { to = value; Raise("To"); }
        }

        /// <summary>Overrides the colour of <see cref="Level"/>.</summary>
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; Raise("Brush"); }
        }

        public GaugeZoneLevel Level
        {
            get { return level; }
            set { level = value; Raise("Level"); }
        }

        private void Raise(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
