/*
 * A templated WPF search control that wraps a text box, a clear button and a list of suggestions.
 * Each change to Text goes through OnTextChanged, which updates HasText and, unless the quiet flag
 * is set, calls Suggest. Suggest filters Suggestions by a case-insensitive substring match and
 * opens the list only while the control holds keyboard focus. Keys pressed in the text box are
 * routed through OnBoxKey: Enter, Escape, Up and Down drive the list, and a confirmed choice ends
 * in Accept or Request, which raises the bubbling SearchRequested event. Every template part may
 * be missing, so each use checks it for null first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ThemeLibrary {
    /// <summary>Поле поиска: ввод, очистка и выпадающий список подсказок.</summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Clear", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_List", Type = typeof(ListBox))]
    public class SearchBox : Control {
        /// <summary>
        /// Binds two-way by default, so a plain binding to Text writes typed text back to the
        /// source.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(SearchBox), new FrameworkPropertyMetadata(
                "", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register(
            "Placeholder", typeof(string), typeof(SearchBox), new FrameworkPropertyMetadata("Поиск"));
        /// <summary>
        /// Has no change callback, so assigning new suggestions does not refilter the list; it
        /// updates only on the next text change or a Down key press.
        /// </summary>
        public static readonly DependencyProperty SuggestionsProperty = DependencyProperty.Register(
            "Suggestions", typeof(System.Collections.Generic.IEnumerable<string>), typeof(SearchBox),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// Suggest treats values below 1 as 1.
        /// </summary>
        public static readonly DependencyProperty MaxSuggestionsProperty = DependencyProperty.Register(
            "MaxSuggestions", typeof(int), typeof(SearchBox), new FrameworkPropertyMetadata(12));
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(SearchBox), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Can only be set through this private key, which OnTextChanged uses.
        /// </summary>
        private static readonly DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasText", typeof(bool), typeof(SearchBox), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;

        public static readonly RoutedEvent SearchRequestedEvent = EventManager.RegisterRoutedEvent(
            "SearchRequested", RoutingStrategy.Bubble, typeof(SearchRequestedEventHandler), typeof(SearchBox));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public string Placeholder { get { return (string)GetValue(PlaceholderProperty); } set { SetValue(PlaceholderProperty, value); } }
        public System.Collections.Generic.IEnumerable<string> Suggestions {
            get { return (System.Collections.Generic.IEnumerable<string>)GetValue(SuggestionsProperty); }
            set { SetValue(SuggestionsProperty, value); }
        }
        public int MaxSuggestions { get { return (int)GetValue(MaxSuggestionsProperty); } set { SetValue(MaxSuggestionsProperty, value); } }
        public bool IsDropDownOpen { get { return (bool)GetValue(IsDropDownOpenProperty); } set { SetValue(IsDropDownOpenProperty, value); } }
        public bool HasText { get { return (bool)GetValue(HasTextProperty); } }
        public event SearchRequestedEventHandler SearchRequested { add { AddHandler(SearchRequestedEvent, value); } remove { RemoveHandler(SearchRequestedEvent, value); } }

        public SearchBox() {
            // Looks the style up as a resource keyed by the control type, so replacing that
            // resource restyles existing instances.
            SetResourceReference(StyleProperty, typeof(SearchBox));
        }

        private TextBox box;
        private ButtonBase clear;
        private ListBox list;
        private bool quiet;

        /// <summary>
        /// Unhooks the previous template's parts before fetching the new ones, so reapplying a
        /// template leaves no old element subscribed and no handler attached twice.
        /// </summary>
        public override void OnApplyTemplate() {
            if (box != null) box.PreviewKeyDown -= OnBoxKey;
            if (clear != null) clear.Click -= OnClear;
            if (list != null) list.PreviewMouseLeftButtonDown -= OnListClick;
            base.OnApplyTemplate();
            box = GetTemplateChild("PART_TextBox") as TextBox;
            clear = GetTemplateChild("PART_Clear") as ButtonBase;
            list = GetTemplateChild("PART_List") as ListBox;
            if (box != null) box.PreviewKeyDown += OnBoxKey;
            if (clear != null) clear.Click += OnClear;
            if (list != null) {
                // Keeps keyboard focus in the text box while the list is used; arrow keys reach
                // the list only through Move.
                list.Focusable = false;
                // The Preview event tunnels, so this handler runs before the list items react to
                // the click.
                list.PreviewMouseLeftButtonDown += OnListClick;
            }
        }

        /// <summary>Перевести ввод с клавиатуры в строку поиска.</summary>
        public void FocusText() {
            if (box != null) box.Focus();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // A click anywhere on the control's surface sends focus to the text box.
            if (box != null && !box.IsKeyboardFocusWithin) box.Focus();
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e) {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue) IsDropDownOpen = false;
        }

        /// <summary>
        /// Only keys that are acted on set Handled; every other key returns early and reaches the
        /// text box as usual.
        /// </summary>
        private void OnBoxKey(object sender, KeyEventArgs e) {
            switch (e.Key) {
            case Key.Return:
                // Enter accepts the highlighted suggestion; with no highlight it closes the list
                // and searches the typed text.
                if (IsDropDownOpen && list != null && list.SelectedItem is string) Accept((string)list.SelectedItem);
                else { IsDropDownOpen = false; Request(Text); }
                break;
            case Key.Escape:
                // Escape works in steps: first it closes the list, then it clears the text, and
                // with neither to do it stays unhandled.
                if (IsDropDownOpen) IsDropDownOpen = false;
                else if (HasText) Clear();
                else return;
                break;
            case Key.Down:
                if (IsDropDownOpen) Move(1);
                else Suggest(true);
                break;
            case Key.Up:
                if (!IsDropDownOpen) return;
                Move(-1);
                break;
            default: return;
            }
            e.Handled = true;
        }

        private void Move(int delta) {
            if (list == null || list.Items.Count == 0) return;
            // Clamps the index to the range from -1 to the last item, where -1 means no selection.
            // With 3 items, index 2 plus 1 stays at 2, and index 0 minus 1 gives -1, so Enter then
            // searches the typed text.
            int target = Math.Max(-1, Math.Min(list.Items.Count - 1, list.SelectedIndex + delta));
            list.SelectedIndex = target;
            if (target >= 0) list.ScrollIntoView(list.Items[target]);
        }

        private void OnListClick(object sender, MouseButtonEventArgs e) {
            // Maps the clicked element to its item container; a click outside any item returns and
            // leaves the event to the list.
            var item = ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item == null) return;
            var word = list.ItemContainerGenerator.ItemFromContainer(item) as string;
            if (word != null) Accept(word);
            e.Handled = true;
        }

        private void OnClear(object sender, RoutedEventArgs e) {
            Clear();
            FocusText();
        }

        private void Clear() {
            // SetCurrentValue keeps any binding on Text; the resulting empty text makes Suggest
            // close the list.
            SetCurrentValue(TextProperty, "");
            IsDropDownOpen = false;
            Request("");
        }

        private void Accept(string word) {
            // The quiet flag stops OnTextChanged from reopening the list with the accepted word;
            // the finally block resets it even if a change callback throws.
            quiet = true;
            try { SetCurrentValue(TextProperty, word); } finally { quiet = false; }
            // Moves the caret after the accepted word.
            if (box != null) box.CaretIndex = box.Text.Length;
            IsDropDownOpen = false;
            Request(word);
        }

        private void Request(string text) {
            RaiseEvent(new SearchRequestedEventArgs(SearchRequestedEvent, this, text));
        }

        private void Suggest(bool open) {
            var text = Text ?? "";
            var all = Suggestions;
            if (list == null || all == null || text.Length == 0) { IsDropDownOpen = false; return; }
            // Matches anywhere in a suggestion, ignoring case: "ar" matches both "Array" and
            // "Bar".
            var hits = all.Where(s => s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .Take(Math.Max(1, MaxSuggestions)).ToList();
            // A lone hit equal to the typed text offers nothing new. For example, typing "bar"
            // when only "Bar" matches keeps the list closed.
            if (hits.Count == 0 || (hits.Count == 1 && string.Equals(hits[0], text, StringComparison.OrdinalIgnoreCase))) {
                IsDropDownOpen = false;
                return;
            }
            list.ItemsSource = hits;
            // Starts with no selection, so Enter searches the typed text until the user presses
            // Down.
            list.SelectedIndex = -1;
            // When called from OnTextChanged, open is true only while focus is inside, so a Text
            // change made in code while unfocused fills the list without showing it.
            IsDropDownOpen = open;
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var box = (SearchBox)d;
            box.SetValue(HasTextPropertyKey, !string.IsNullOrEmpty((string)e.NewValue));
            if (!box.quiet) box.Suggest(box.IsKeyboardFocusWithin);
        }
    }
}
