/*
 * Turns a Reading's blocks into WPF elements. Render fills a host panel with a two-column layout,
 * and Column returns a flat list for a single column. Both walk r.Blocks in order:
 * portrait-flagged VisualBlocks are pulled out for the figure area, and other blocks go through
 * Build. Build maps each known block type to a styled element and returns null for anything else,
 * which callers skip. Figures are always built through Safe, so a throwing figure becomes a
 * message instead of breaking the view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Numerograph.Core;

namespace Numerograph.Controls
{
    /// <summary>
    /// Shows a reading: the scheme on the left, the prose right beside it.
    /// Column() gives the same elements in one column, the portrait first.
    /// </summary>
    public static class ReadingView
    {
        /// <summary>
        /// FindResource throws when a key is not found, so every style name used here must exist in
        /// the application's resources.
        /// </summary>
        static Style S(string key) { return (Style)Application.Current.FindResource(key); }

        public static void Render(Panel host, Reading r)
        {
            host.Children.Clear();
            // shown remembers which block became the portrait so the prose loop can leave it out.
            FrameworkElement portrait = null; string title = "Scheme"; VisualBlock shown = null;
            // Only the first portrait VisualBlock is used. Later ones fail the null check and are
            // drawn inline with the prose.
            foreach (var b in r.Blocks)
                if (b is VisualBlock vb && vb.Portrait && portrait == null)
                {
                    shown = vb;
                    portrait = Safe(vb);
                    if (!string.IsNullOrEmpty(vb.Title)) title = vb.Title;
                }
            // Without a portrait, the first TilesBlock that has tiles is drawn as a constellation.
            // shown stays null in that case, so those tiles also appear in the prose.
            if (portrait == null)
                foreach (var b in r.Blocks)
                    if (b is TilesBlock tb && tb.Tiles.Count > 0)
                    {
                        portrait = Portrait.Constellation(tb.Tiles);
                        break;
                    }

            var grid = new Grid();
            // The star widths split the space about 47 to 53 between scheme and prose.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.05, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });

            var board = new DockPanel();                    // the scheme column
            board.Children.Add(new TextBlock { Text = title, Style = S("CardTitle"), Margin = new Thickness(0, 0, 0, 8) });
            // With the title docked to the top, the last child (the Viewbox or the fallback text)
            // fills the rest of the DockPanel.
            DockPanel.SetDock(board.Children[0], Dock.Top);
            // Uniform stretch scales the fixed-size canvas to fit the column without distorting
            // it.
            if (portrait != null)
                board.Children.Add(new Viewbox
                {
                    Stretch = Stretch.Uniform,
                    Child = portrait,
                    Margin = new Thickness(4)
                });
            else
                board.Children.Add(new TextBlock { Text = "No scheme for these data.", Style = S("Dim") });
            grid.Children.Add(Vis.Card(board, new Thickness(18, 16, 18, 16), new Thickness(0, 0, 8, 8)));

            var st = new StackPanel { Margin = new Thickness(0, 0, 3, 8) };
            foreach (var b in r.Blocks)
            {
                if (b == shown) continue;
                var el = Build(b);
                if (el != null) st.Children.Add(el);
            }
            // Horizontal scrolling is disabled, so the prose is measured to the card's width
            // rather than scrolling sideways.
            var proseCard = Vis.Card(new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Content = st
            }, new Thickness(8, 10, 4, 10), new Thickness(4, 0, 0, 8));
            Grid.SetColumn(proseCard, 1);
            grid.Children.Add(proseCard);
            host.Children.Add(grid);
        }

        /// <summary>Same reading, one column (narrow work areas): the pages read
        /// top-bottom, the portrait leading like a frontispiece, the prose below.</summary>
        public static List<FrameworkElement> Column(Reading r)
        {
            // Unlike Render, this places every portrait VisualBlock at the top in block order,
            // with no title and no constellation fallback. Each figure is capped at 560 high.
            var list = new List<FrameworkElement>();
            foreach (var b in r.Blocks)
                if (b is VisualBlock vb && vb.Portrait)
                    list.Add(new Viewbox
                    {
                        Stretch = Stretch.Uniform, MaxHeight = 560,
                        Child = Safe(vb), Margin = new Thickness(8)
                    });
            foreach (var b in r.Blocks)
            {
                // Portrait blocks were already placed above, so they are skipped here.
                if (b is VisualBlock vb && vb.Portrait) continue;
                var el = Build(b);
                if (el != null) list.Add(el);
            }
            return list;
        }

        /// <summary>
        /// Replaces whatever the host shows with a single card. warn picks the Rose title colour,
        /// otherwise Emerald.
        /// </summary>
        public static void Message(Panel host, string title, string text, bool warn)
        {
            host.Children.Clear();
            host.Children.Add(Card(title, text, warn ? "Rose" : "Emerald"));
        }

        private static FrameworkElement Safe(VisualBlock vb)
        {
            // Any exception from the block's own Build becomes a dim line carrying its message.
            try { return vb.Build(); }
            catch (Exception ex) { return new TextBlock { Text = "Figure not built: " + ex.Message, Style = S("Dim") }; }
        }

        private static FrameworkElement Build(object o)
        {
            if (o is TilesBlock tb)
            {
                // Tiles flow left to right and wrap to the next line when the width runs out.
                var wrap = new WrapPanel();
                foreach (var t in tb.Tiles) wrap.Children.Add(TileView(t));
                return wrap;
            }
            if (o is HeadBlock hd)
            {
                var sp = new StackPanel { Margin = new Thickness(8, 14, 8, 4) };
                sp.Children.Add(new TextBlock { Text = hd.Text, Style = S("H1"), FontSize = 20 });
                if (!string.IsNullOrEmpty(hd.Sub))
                    sp.Children.Add(new TextBlock { Text = hd.Sub, Style = S("Dim"), Margin = new Thickness(0, 2, 0, 0) });
                return sp;
            }
            if (o is CardBlock cb)
                return Card(cb.Title, cb.Text, cb.Tone == Tone.Emerald ? "Emerald" : cb.Tone == Tone.Rose ? "Rose" : "Gold");
            if (o is CalcBlock clc)
            {
                var inner = new StackPanel();
                if (!string.IsNullOrEmpty(clc.Title))
                    inner.Children.Add(new TextBlock { Text = clc.Title, Style = S("CardTitle"), Foreground = Vis.Res("Emerald") });
                // Calculation text keeps its line breaks and never wraps. It scrolls sideways
                // instead, with vertical scrolling turned off.
                var sv = new ScrollViewer
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    Content = new TextBlock { Text = clc.Text, Style = S("Mono"), TextWrapping = TextWrapping.NoWrap }
                };
                Vis.PassWheel(sv);
                inner.Children.Add(sv);
                return new Border { Style = S("Tile"), Child = inner, Margin = new Thickness(4) };
            }
            if (o is NoteBlock nb)
                return new TextBlock { Text = nb.Text, Style = S("Dim"), FontSize = 12.5, Margin = new Thickness(10, 4, 10, 6) };
            // Non-portrait figures, and in Render any portrait after the first, are drawn inline,
            // left-aligned and capped at 440 high.
            if (o is VisualBlock vb2)
            {
                var sp = new StackPanel();
                if (!string.IsNullOrEmpty(vb2.Title))
                    sp.Children.Add(new TextBlock { Text = vb2.Title, Style = S("CardTitle") });
                sp.Children.Add(new Viewbox
                {
                    Stretch = Stretch.Uniform, HorizontalAlignment = HorizontalAlignment.Left,
                    MaxHeight = 440, Child = Safe(vb2)
                });
                return new Border { Style = S("Tile"), Child = sp, Margin = new Thickness(4) };
            }
            // Any other block type yields null, and both callers skip it.
            return null;
        }

        private static FrameworkElement TileView(Tile t)
        {
            var sp = new StackPanel();
            sp.Children.Add(new TextBlock { Text = t.Label, Style = S("Dim") });
            sp.Children.Add(new TextBlock { Text = t.Value, Style = S("TileValue"), FontSize = 26, Margin = new Thickness(0, 2, 0, 0) });
            if (!string.IsNullOrEmpty(t.Note))
                sp.Children.Add(new TextBlock { Text = t.Note, Style = S("Dim"), FontSize = 11.5 });
            // Tiles stay between 120 and 200 wide, with an optional smaller note under the value.
            return new Border { Style = S("Tile"), MinWidth = 120, MaxWidth = 200, Padding = new Thickness(12, 8, 12, 8), Child = sp };
        }

        private static FrameworkElement Card(string title, string text, string tone)
        {
            var sp = new StackPanel();
            if (!string.IsNullOrEmpty(title))
                sp.Children.Add(new TextBlock { Text = title, Style = S("CardTitle"), Foreground = Vis.Res(tone) });
            sp.Children.Add(new TextBlock { Text = text, Style = S("Body") });
            return new Border { Style = S("Tile"), Child = sp, Margin = new Thickness(4) };
        }
    }
}
