/*
 * Runs the main window: a navigation list with one radio button per numerology system plus a
 * Library entry, a page area, a theme picker and a footer showing the profile's name and birth
 * date. Each button has a factory that builds its page the first time the button is shown. The
 * page is then cached and only hidden or revealed. The shared Profile P is loaded with the window,
 * saved on close and on each theme change, and passed to every OraclePage. A theme change drops
 * all cached pages and rebuilds only the visible one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ThemeLibrary;
using Numerograph.Core;
using Numerograph.Controls;
using Numerograph.Systems;
using Numerograph.Pages;

namespace Numerograph
{
    public partial class MainWindow : ThemedWindow
    {
        public readonly Profile P = Profile.Load();
        /// <summary>
        /// Holds one factory per button, while _pages holds what each factory built, so a page is
        /// created once until RebuildPages clears the cache.
        /// </summary>
        private readonly Dictionary<RadioButton, Func<UIElement>> _nav = new Dictionary<RadioButton, Func<UIElement>>();
        private readonly Dictionary<RadioButton, UIElement> _pages = new Dictionary<RadioButton, UIElement>();
        private RadioButton _navLibrary;
        private LibraryPage _library;

        public MainWindow()
        {
            ThemeManager.DriftingOrbs = 1; ThemeManager.BackdropFrameRate = 10;
            InitializeComponent();
            // BuildThemes must come first: BuildNav checks the first system, which builds its page
            // at once, and pages take the theme that is current when they are constructed.
            BuildThemes();
            BuildNav();
            Closing += delegate { P.Save(); };
            P.Changed += UpdateFooter;
            UpdateFooter();
        }

        private void BuildNav()
        {
            string group = null;
            bool first = true;
            foreach (NumSystem s in Registry.All)
            {
                string g = Registry.GroupOf(s);
                // A header is added each time the group differs from the previous system's, so a
                // group that reappears later in Registry.All gets a second header.
                if (g != group)
                {
                    group = g;
                    NavPanel.Children.Add(new TextBlock { Text = g.ToUpperInvariant(), Style = (Style)FindResource("NavGroup") });
                }
                NumSystem captured = s;
                RadioButton rb = NavItem(s.Icon, s.Name, s.Book.Title);
                // The factory is stored before IsChecked is set below, because checking fires
                // Show, which ignores buttons not yet in _nav.
                _nav[rb] = () => new OraclePage(captured, P, this);
                if (first) { rb.IsChecked = true; first = false; }
            }
            NavPanel.Children.Add(new TextBlock { Text = "BOOKS", Style = (Style)FindResource("NavGroup") });
            _navLibrary = NavItem("\uE8F1", "Library", "Eleven treatises");
            // The factory also sets _library, so _library stays null until the Library page is
            // first shown.
            _nav[_navLibrary] = () => _library = new LibraryPage();
        }

        /// <summary>Opens the system with the given book number; a negative number opens the library.</summary>
        public void Select(int no)
        {
            // Zero does nothing. A positive number finds the system by book number, then finds its
            // button by matching the button text against the system name.
            if (no > 0)
            {
                NumSystem sys = Registry.All.FirstOrDefault(s => s.BookNo == no);
                RadioButton rb = sys == null ? null : _nav.Keys.FirstOrDefault(r => r != _navLibrary && (string)r.Content == sys.Name);
                if (rb != null) rb.IsChecked = true;
            }
            if (no < 0) _navLibrary.IsChecked = true;
            // Cancels the fade begun by Show and makes every page fully opaque at once.
            foreach (UIElement e in PageHost.Children) { e.BeginAnimation(OpacityProperty, null); e.Opacity = 1; }
        }

        // Theme IDs are CamelCase, so a title is just the id with spaces inserted.
        private static string ThemeTitle(string id)
        {
            if (string.IsNullOrEmpty(id)) return id;
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < id.Length; i++)
            {
                char c = id[i];
                // A space goes before an uppercase letter that follows a non-uppercase one, and
                // before a digit that follows a non-digit. So "DeepSea2" becomes "Deep Sea 2",
                // while "UIDark" stays whole.
                if (i > 0 && ((char.IsUpper(c) && !char.IsUpper(id[i - 1])) || (char.IsDigit(c) && !char.IsDigit(id[i - 1]))))
                    sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static string GroupTitle(string g)
        {
            // Maps group names to English headings; any other name passes through unchanged.
            switch (g)
            {
                case "Стекло": return "Glass";
                case "Приборы": return "Instruments";
                case "Пергамент": return "Parchment";
                case "Камень": return "Stone";
                case "Самоцветы": return "Gems";
                case "Древние миры": return "Ancient Worlds";
                case "Магия и наука": return "Magic and Science";
                case "Экраны": return "Screens";
                case "Материалы": return "Materials";
                case "Природа": return "Nature";
                case "Сгенерированные": return "Generated";
                case "Мои темы": return "My Themes";
                default: return g;
            }
        }

        private void BuildThemes()
        {
            // App.CommandLineTheme wins over the stored choice.
            string saved = App.CommandLineTheme ?? P["theme"];
            // Only a non-empty, known id other than Emerald is applied; Emerald is also the
            // fallback id when no theme is current.
            if (saved.Length > 0 && saved != "Emerald" && Themes.All.Any(t => t.Id == saved))
                ThemeManager.Apply(saved, false);
            string cur = ThemeManager.Current != null ? ThemeManager.Current.Id : "Emerald";
            string group = null;
            foreach (Theme t in Themes.All)
            {
                if (t.Group != group)
                {
                    group = t.Group;
                    ThemeBox.Items.Add(new ComboBoxItem { Content = GroupTitle(group), IsEnabled = false, FontWeight = FontWeights.SemiBold });
                }
                var item = new ComboBoxItem { Content = ThemeTitle(t.Id), Tag = t.Id, Padding = new Thickness(18, 4, 8, 4) };
                ThemeBox.Items.Add(item);
                // The selection is set before SelectionChanged is hooked up, so filling the list
                // applies, saves and rebuilds nothing.
                if (t.Id == cur) ThemeBox.SelectedItem = item;
            }
            ThemeBox.SelectionChanged += delegate
            {
                var it = ThemeBox.SelectedItem as ComboBoxItem;
                // Disabled group headers carry no Tag, so they are ignored here.
                if (it == null || it.Tag == null) return;
                ThemeManager.Apply((string)it.Tag, true);
                P["theme"] = (string)it.Tag;
                P.Save();
                RebuildPages();
            };
        }

        // Pages capture the theme at their construction; rebuild them so charts pick up new colours.
        private void RebuildPages()
        {
            // The checked button is kept so its page is rebuilt at once; other pages are rebuilt
            // when next shown, and rebuilding the library replaces _library.
            RadioButton checkedRb = _nav.Keys.FirstOrDefault(r => r.IsChecked == true);
            PageHost.Children.Clear();
            _pages.Clear();
            if (checkedRb != null) Show(checkedRb);
        }

        private RadioButton NavItem(string icon, string name, string tip)
        {
            var rb = new RadioButton { Style = (Style)FindResource("NavItem"), Tag = icon, Content = name, ToolTip = tip, Margin = new Thickness(0, 1, 0, 1) };
            rb.Checked += delegate { Show(rb); };
            NavPanel.Children.Add(rb);
            return rb;
        }

        private void Show(RadioButton rb)
        {
            if (!_nav.ContainsKey(rb)) return;
            // Switching pages only changes Visibility, so a cached page keeps its state between
            // visits.
            if (!_pages.TryGetValue(rb, out UIElement page))
            {
                page = _nav[rb]();
                _pages[rb] = page;
                PageHost.Children.Add(page);
            }
            foreach (UIElement e in PageHost.Children) e.Visibility = ReferenceEquals(e, page) ? Visibility.Visible : Visibility.Collapsed;
            var op = page as OraclePage;
            PageTitle.Text = op != null ? op.System.Book.Title : "Library";
            if (op != null) op.Shown();
            page.Opacity = 0;
            page.BeginAnimation(OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(1, TimeSpan.FromMilliseconds(220)));
        }

        /// <summary>
        /// Checking the library button runs Show, which creates the LibraryPage if needed, so
        /// _library is set before Open runs.
        /// </summary>
        public void OpenBook(int no) { _navLibrary.IsChecked = true; _library.Open(no); }

        private void UpdateFooter()
        {
            string who = P.Text(Field.Name.Key);
            WhoText.Text = who.Length > 0 ? who : "no name given";
            DateTime? d = P.Date(Field.Date.Key);
            DayText.Text = (d.HasValue ? "born " + d.Value.ToString("dd.MM.yyyy") + " · " : "") + "today " + DateTime.Today.ToString("dd.MM.yyyy");
        }
    }
}
