/*
 * Builds a themed replacement for a message box entirely in code. Show picks an owner and creates
 * a ThemedWindow. It fills the window with the grid from Build, which holds an icon, the text and
 * a row of buttons, then blocks in ShowDialog until a button or Escape closes it. The result local
 * is shared with the button and key closures and starts as the cancel value, so closing from the
 * title bar returns that value too. BuildContent builds the same content without a window and
 * reports the choice through a callback. Styles and colours are set by resource reference, so they
 * follow theme changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ThemeLibrary
{
    /// <summary>
    /// Сообщения в духе текущей темы: та же карточка и те же кнопки,
    /// что и в остальных диалогах, со значком смысла.
    /// </summary>
    /// <remarks>
    /// Замена <see cref="MessageBox"/>.
    /// </remarks>
    public static class ThemedMessageBox
    {
        /// <summary>
        /// Показывает сообщение по правилам <see cref="MessageBox.Show(Window, string, string, MessageBoxButton, MessageBoxImage)"/>.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string text, string caption = "",
            MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            // With no owner given, the active window of the application is used; owner can still
            // remain null.
            if (owner == null && System.Windows.Application.Current != null)
                owner = System.Windows.Application.Current.Windows.OfType<Window>()
                    .FirstOrDefault(w => w.IsActive);
            // Only a loaded owner becomes Owner. Otherwise the box shows in the taskbar and
            // centres on the screen.
            bool attached = owner != null && owner.IsLoaded;

            Button main;
            // Preset to the cancel value: for YesNo a close without a click returns No, and for OK
            // it returns OK.
            MessageBoxResult result = CancelResult(buttons);
            var win = new ThemedWindow
            {
                Title = caption ?? "",
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = !attached,
                WindowStartupLocation = attached
                    ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
            };
            if (attached) win.Owner = owner;
            // The callback records the clicked choice and closes the window; main receives the
            // first button so it can be focused on Loaded.
            win.Content = Build(text, buttons, image,
                r => { result = r; win.Close(); }, out main);
            // Escape overwrites any value with the cancel result and marks the key handled before
            // closing.
            win.KeyDown += (s, e) =>
            {
                if (e.Key != Key.Escape) return;
                result = CancelResult(buttons);
                e.Handled = true;
                win.Close();
            };
            // Фокус — на главную кнопку.
            win.Loaded += (s, e) => { if (main != null) main.Focus(); };
            // Blocks until the window closes; by then result holds the click, the Escape value or
            // the preset.
            win.ShowDialog();
            return result;
        }

        /// <summary>Содержимое без окна — для встраивания в другое окно.</summary>
        internal static FrameworkElement BuildContent(string text,
            MessageBoxButton buttons = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.None,
            Action<MessageBoxResult> onChoice = null)
        {
            // The main button is not needed here. With a null onChoice the buttons do nothing when
            // clicked.
            Button main;
            return Build(text, buttons, image, onChoice, out main);
        }

        private static FrameworkElement Build(string text,
            MessageBoxButton buttons, MessageBoxImage image,
            Action<MessageBoxResult> onChoice, out Button main)
        {
            // The width is kept between 340 and 500, so long text wraps rather than widening the
            // box.
            var root = new Grid
            {
                MinWidth = 340.0,
                MaxWidth = 500.0,
                Margin = new Thickness(4.0, 6.0, 4.0, 0.0),
            };
            // Row 0 holds the icon and message; row 1 holds the button bar.
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var content = new DockPanel { LastChildFill = true };
            FrameworkElement icon = BuildIcon(image);
            // BuildIcon returns null for None and any unmapped value, and the message then takes
            // the whole row.
            if (icon != null)
            {
                icon.Margin = new Thickness(0, 0, 18, 0);
                icon.VerticalAlignment = VerticalAlignment.Top;
                DockPanel.SetDock(icon, Dock.Left);
                content.Children.Add(icon);
            }
            // Without an icon, MinHeight 24 keeps the text row from collapsing; with an icon, the
            // icon sets the height.
            var message = new TextBlock
            {
                Text = text ?? "",
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center,
                MinHeight = icon != null ? 0.0 : 24.0,
            };
            message.SetResourceReference(FrameworkElement.StyleProperty, "Theme.Body");
            content.Children.Add(message);
            root.Children.Add(content);

            // Панель кнопок под чертой.
            var bar = new Border
            {
                Margin = new Thickness(0, 22, 0, 0),
                Padding = new Thickness(0, 14, 0, 0),
                BorderThickness = new Thickness(0, 1, 0, 0),
            };
            // Only the top border is drawn, giving a themed separator line above the buttons.
            bar.SetResourceReference(Border.BorderBrushProperty, "Theme.Separator");
            Grid.SetRow(bar, 1);
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            bar.Child = panel;
            root.Children.Add(bar);

            main = null;
            // Choices puts OK or Yes first. That first button becomes main: it is IsDefault so
            // Enter presses it, and it gets the accent style.
            foreach (MessageBoxResult choice in Choices(buttons))
            {
                var button = new Button
                {
                    Content = Caption(choice),
                    MinWidth = 92.0,
                    Margin = new Thickness(10.0, 0, 0, 0),
                };
                if (main == null)
                {
                    main = button;
                    button.IsDefault = true;
                    button.SetResourceReference(FrameworkElement.StyleProperty, "Theme.AccentButton");
                }
                // Each button's handler captures its own copy, so it reports its own choice.
                MessageBoxResult value = choice;
                button.Click += (s, e) => { if (onChoice != null) onChoice(value); };
                panel.Children.Add(button);
            }
            return root;
        }

        /// <summary>Значок смысла: полупрозрачная заливка, контур и знак.</summary>
        private static FrameworkElement BuildIcon(MessageBoxImage image)
        {
            Geometry frame;
            Geometry mark;
            string colorKey;
            // Error and Stop share Hand's enum value, Warning shares Exclamation's and Information
            // shares Asterisk's, so those names map here too.
            switch (image)
            {
                case MessageBoxImage.Hand:
                    frame = StatusGlyphs.Circle; mark = StatusGlyphs.ErrorMark;
                    colorKey = "Theme.Danger"; break;
                case MessageBoxImage.Exclamation:
                    frame = StatusGlyphs.Triangle; mark = StatusGlyphs.WarningMark;
                    colorKey = "Theme.Warning"; break;
                case MessageBoxImage.Question:
                    frame = StatusGlyphs.Circle; mark = StatusGlyphs.QuestionMark;
                    colorKey = "Theme.Accent"; break;
                case MessageBoxImage.Asterisk:
                    frame = StatusGlyphs.Circle; mark = StatusGlyphs.InfoMark;
                    colorKey = "Theme.Accent2"; break;
                default: return null;
            }
            // The shapes are drawn in a 20×20 box, and the LayoutTransform doubles it to 40×40 in
            // layout, scaling stroke widths as well.
            var box = new Grid
            {
                Width = 20.0,
                Height = 20.0,
                LayoutTransform = new ScaleTransform(2.0, 2.0),
            };
            // The same frame is drawn three times in order: a faint 16% fill at the back, then the
            // outline, then the mark on top, all in one theme colour.
            var halo = new System.Windows.Shapes.Path { Data = frame, Opacity = 0.16 };
            halo.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, colorKey);
            var ring = new System.Windows.Shapes.Path
            {
                Data = frame,
                StrokeThickness = 1.1,
                StrokeLineJoin = PenLineJoin.Round,
            };
            ring.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, colorKey);
            var glyph = new System.Windows.Shapes.Path
            {
                Data = mark,
                StrokeThickness = 1.4,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                StrokeLineJoin = PenLineJoin.Round,
            };
            glyph.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, colorKey);
            box.Children.Add(halo);
            box.Children.Add(ring);
            box.Children.Add(glyph);
            return box;
        }

        /// <summary>
        /// The order sets the left-to-right layout and the main button. OK and any unlisted value
        /// give a single OK.
        /// </summary>
        private static MessageBoxResult[] Choices(MessageBoxButton buttons)
        {
            switch (buttons)
            {
                case MessageBoxButton.OKCancel:
                    return new[] { MessageBoxResult.OK, MessageBoxResult.Cancel };
                case MessageBoxButton.YesNo:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No };
                case MessageBoxButton.YesNoCancel:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel };
                default:
                    return new[] { MessageBoxResult.OK };
            }
        }

        /// <summary>
        /// The value returned on Escape or a plain close. OK has only the OK button and YesNo has
        /// no Cancel, so No is used; every other set returns Cancel.
        /// </summary>
        private static MessageBoxResult CancelResult(MessageBoxButton buttons)
        {
            switch (buttons)
            {
                case MessageBoxButton.OK: return MessageBoxResult.OK;
                case MessageBoxButton.YesNo: return MessageBoxResult.No;
                default: return MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// The default branch also covers OK and None, giving "ОК".
        /// </summary>
        private static string Caption(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.Yes: return "Да";
                case MessageBoxResult.No: return "Нет";
                case MessageBoxResult.Cancel: return "Отмена";
                default: return "ОК";
            }
        }
    }
}
