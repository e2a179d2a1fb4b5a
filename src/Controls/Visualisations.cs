/*
 * Builds WPF visuals in code: themed text, shaded cards, a fixed-size grid of value cells and an
 * auto-sized table. Every brush and style is looked up by key in Application.Current's resources,
 * so keys such as Ink, InkDim, Gold, CardShade and CardBody must exist before any of these methods
 * runs, or FindResource throws. PassWheel stands apart: it hands mouse-wheel input from a
 * ScrollViewer to its parent so an enclosing scroller moves instead.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Numerograph.Controls;

public static class Vis
{
    public static Brush Res(string key) => (Brush)Application.Current.FindResource(key);

    /// <summary>
    /// Both borders share the one cell of a grid with no row or column definitions, so the shade,
    /// added first, is drawn beneath the body; padding applies inside the body and margin to the
    /// whole card.
    /// </summary>
    public static Grid Card(UIElement child, Thickness padding, Thickness margin)
    {
        var g = new Grid { Margin = margin };
        g.Children.Add(new Border { Style = (Style)Application.Current.FindResource("CardShade") });
        g.Children.Add(new Border { Style = (Style)Application.Current.FindResource("CardBody"), Padding = padding, Child = child });
        return g;
    }

    /// <summary>
    /// Marking the preview event handled keeps sv from scrolling, and a fresh MouseWheel event with
    /// the same delta is raised on the logical parent so an outer handler scrolls instead; when
    /// Parent is not a UIElement the wheel input is simply swallowed.
    /// </summary>
    public static void PassWheel(ScrollViewer sv)
    {
        sv.PreviewMouseWheel += (s, e) =>
        {
            e.Handled = true;
            if (sv.Parent is UIElement parent)
                parent.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                { RoutedEvent = UIElement.MouseWheelEvent, Source = sv });
        };
    }

    public static TextBlock Text(string s, double size = 13, string brush = "Ink", bool bold = false) =>
        new()
        {
            Text = s ?? "",
            FontSize = size,
            Foreground = Res(brush),
            FontFamily = new FontFamily(bold ? "Segoe UI Semibold" : "Segoe UI"),
            TextWrapping = TextWrapping.Wrap
        };

    /// <summary>
    /// Cells are cell wide and cell × 0.8 high (118 gives 94.4), filled row-major: index i goes to
    /// row i / cols, column i % cols, so with cols 3 the value at i 4 lands in row 1, column 1.
    /// Values past rows × cols are dropped, missing ones leave cells with no card, and captions and
    /// hot may be null or shorter than values.
    /// </summary>
    public static FrameworkElement Grid(int rows, int cols, string[] values, string[]? captions = null, bool[]? hot = null, double cell = 118)
    {
        var g = new System.Windows.Controls.Grid { HorizontalAlignment = HorizontalAlignment.Left };
        for (int r = 0; r < rows; r++) g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(cell * 0.8) });
        for (int c = 0; c < cols; c++) g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(cell) });
        for (int i = 0; i < rows * cols && i < values.Length; i++)
        {
            bool empty = string.IsNullOrEmpty(values[i]);
            bool isHot = hot != null && i < hot.Length && hot[i];
            var cell_panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            // Empty values show a dash in dim ink; other text longer than five characters shrinks
            // from 24 to 17, so "12345" stays at 24 while "123456" drops.
            cell_panel.Children.Add(new TextBlock
            {
                Text = empty ? "—" : values[i],
                FontSize = empty ? 18 : values[i].Length > 5 ? 17 : 24,
                FontFamily = new FontFamily("Segoe UI Light"),
                Foreground = Res(empty ? "InkDim" : "Gold"),
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            });
            if (captions != null && i < captions.Length && !string.IsNullOrEmpty(captions[i]))
                cell_panel.Children.Add(new TextBlock
                {
                    Text = captions[i],
                    FontSize = 11,
                    Foreground = Res("InkDim"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextAlignment = TextAlignment.Center,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(4, 2, 4, 0)
                });
            // Highlighted cells get a brighter white wash (alpha 48 of 255 instead of 20) and a
            // thicker gold border in place of the faint white one.
            var card = new Border
            {
                Margin = new Thickness(3),
                CornerRadius = new CornerRadius(12),
                Background = new SolidColorBrush(Color.FromArgb(isHot ? (byte)48 : (byte)20, 255, 255, 255)),
                BorderBrush = isHot ? Res("Gold") : new SolidColorBrush(Color.FromArgb(51, 255, 255, 255)),
                BorderThickness = new Thickness(isHot ? 1.5 : 1),
                Child = cell_panel
            };
            // The type is spelled out because inside Vis the simple name Grid refers to the Grid
            // method.
            System.Windows.Controls.Grid.SetRow(card, i / cols);
            System.Windows.Controls.Grid.SetColumn(card, i % cols);
            g.Children.Add(card);
        }
        return g;
    }

    /// <summary>
    /// Column count comes from headers: a data row with more cells is cut at that count, and a
    /// shorter row leaves its trailing cells empty. Rows and columns size to content, with text
    /// wrapping past 420 units.
    /// </summary>
    public static FrameworkElement Table(string[] headers, IList<string[]> rows)
    {
        var g = new System.Windows.Controls.Grid { HorizontalAlignment = HorizontalAlignment.Left };
        int cols = headers.Length;
        for (int c = 0; c < cols; c++) g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        int rowCount = rows.Count + 1;
        for (int r = 0; r < rowCount; r++) g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        for (int r = 0; r < rowCount; r++)
        {
            // Row 0 holds the headers, so data row r is read from rows[r - 1].
            var cells = r == 0 ? headers : rows[r - 1];
            for (int c = 0; c < cols && c < cells.Length; c++)
            {
                var tb = new TextBlock
                {
                    Text = cells[c] ?? "",
                    FontSize = 13,
                    Foreground = Res(r == 0 ? "Gold" : "Ink"),
                    FontFamily = new FontFamily(r == 0 ? "Segoe UI Semibold" : "Segoe UI"),
                    TextWrapping = TextWrapping.Wrap,
                    MaxWidth = 420
                };
                var b = new Border
                {
                    Padding = new Thickness(10, 6, 14, 6),
                    BorderBrush = new SolidColorBrush(Color.FromArgb(34, 255, 255, 255)),
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    Background = r == 0 ? new SolidColorBrush(Color.FromArgb(20, 255, 255, 255)) : Brushes.Transparent,
                    Child = tb
                };
                System.Windows.Controls.Grid.SetRow(b, r);
                System.Windows.Controls.Grid.SetColumn(b, c);
                g.Children.Add(b);
            }
        }
        return g;
    }
}
