using System.Windows;

namespace ThemeLibrary
{
    /// <summary>The text a SearchBox asks to search for.</summary>
    public class SearchRequestedEventArgs : RoutedEventArgs
    {
        public SearchRequestedEventArgs(RoutedEvent routedEvent, object source, string text)
            : base(routedEvent, source)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
