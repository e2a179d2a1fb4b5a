/*
 * A modal window with a primary and a secondary button taken from its template. Clicking the
 * primary button calls Accept, which raises Accepting with cancellable arguments and closes with
 * true unless a handler cancelled. The secondary button, Cancel and Escape all close with false.
 * Finish sets DialogResult when the window is modal and falls back to a plain Close otherwise. The
 * style is found by a resource reference keyed by the type, so it follows resource changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ThemeLibrary
{
    /// <summary>
    /// Диалог с двумя кнопками, меняющий стиль как при смене темы.
    /// </summary>
    [TemplatePart(Name = "PART_Primary", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Secondary", Type = typeof(ButtonBase))]
    public class ThemedDialog : ThemedWindow
    {
        /// <summary>
        /// Filled in by OnApplyTemplate; they stay null if the template has no matching part, and
        /// then there is no click handling for that button.
        /// </summary>
        private ButtonBase primary, secondary;

        public static readonly DependencyProperty PrimaryTextProperty =
            DependencyProperty.Register("PrimaryText", typeof(string), typeof(ThemedDialog),
                new FrameworkPropertyMetadata("ОК"));
        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register("SecondaryText", typeof(string), typeof(ThemedDialog),
                new FrameworkPropertyMetadata("Отмена"));
        /// <summary>
        /// Содержимое панели кнопок.
        /// </summary>
        public static readonly DependencyProperty ButtonBarContentProperty =
            DependencyProperty.Register("ButtonBarContent", typeof(object), typeof(ThemedDialog), new FrameworkPropertyMetadata(null));

        public string PrimaryText
        {
            get { return (string)GetValue(PrimaryTextProperty); }
            set { SetValue(PrimaryTextProperty, value); }
        }
        public string SecondaryText
        {
            get { return (string)GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }
        public object ButtonBarContent
        {
            get { return GetValue(ButtonBarContentProperty); }
            set { SetValue(ButtonBarContentProperty, value); }
        }

        /// <summary>
        /// Raised by Accept before closing; a handler that sets Cancel to true keeps the dialog
        /// open, for example when input is not valid.
        /// </summary>
        public event CancelEventHandler Accepting;

        public ThemedDialog()
        {
            // Стиль подключается к экземпляру напрямую, по ключу типа.
            SetResourceReference(StyleProperty, typeof(ThemedDialog));
            // The size is fixed and fitted to the content, and the window is centred on its Owner.
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        public override void OnApplyTemplate()
        {
            // Шаблон может применяться повторно: сначала снимаются старые подписки.
            if (primary != null) primary.Click -= OnPrimary;
            if (secondary != null) secondary.Click -= OnSecondary;
            base.OnApplyTemplate();
            // The as cast gives null for a missing part or a part that is not a ButtonBase.
            primary = GetTemplateChild("PART_Primary") as ButtonBase;
            secondary = GetTemplateChild("PART_Secondary") as ButtonBase;
            if (primary != null) primary.Click += OnPrimary;
            if (secondary != null) secondary.Click += OnSecondary;
        }

        /// <summary>
        /// Raises Accepting first and closes with true only if no handler set Cancel; Cancel skips
        /// that event entirely.
        /// </summary>
        public void Accept()
        {
            var e = new CancelEventArgs();
            OnAccepting(e);
            if (!e.Cancel) Finish(true);
        }
        public void Cancel() { Finish(false); }

        protected virtual void OnAccepting(CancelEventArgs e)
        {
            if (Accepting != null) Accepting(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The base handler runs first, so an Escape that a child control already marked as
            // handled does not close the dialog.
            if (!e.Handled && e.Key == Key.Escape) { e.Handled = true; Cancel(); }
        }

        private void OnPrimary(object sender, RoutedEventArgs e) { Accept(); }
        private void OnSecondary(object sender, RoutedEventArgs e) { Cancel(); }

        // Карточку вызывают и как диалог, и через Show — поэтому DialogResult
        // задаётся только тогда, когда это возможно.
        private void Finish(bool result)
        {
            // In a modal window, setting DialogResult closes it and ShowDialog returns the value.
            // For a window opened with Show the setter throws InvalidOperationException.
            try { DialogResult = result; }
            catch (InvalidOperationException) { Close(); }
        }
    }
}
