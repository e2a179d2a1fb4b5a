/*
 * Starts the WPF application either interactively or in one of three quiet command-line modes that
 * render output and then exit. OnStartup hooks error handling and the theme palette first, then
 * picks a mode from the arguments: --window snapshots MainWindow, --png renders a reading through
 * Snapshot and Save, and --dump writes a text summary through Dump. The quiet modes share _quiet
 * and _quietLog, so a failure caught locally or by OnError lands in a side file and ends the
 * process with exit code 1.
 */
using System;
using System.IO;
using Numerograph.Core;
using Numerograph.Systems;

namespace Numerograph
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Set only by the quiet command-line modes; it makes OnError write to the error file and
        /// exit instead of showing a message box.
        /// </summary>
        bool _quiet;
        /// <summary>
        /// Error-file path made by appending .error.txt to the output path, e.g. out.png gives
        /// out.png.error.txt; it stays null in interactive mode, which makes QuietFail do nothing.
        /// </summary>
        string _quietLog;

        /// <summary>
        /// Runs before any window is created, so DPI handling is in place for the interactive
        /// window and for quiet renders alike.
        /// </summary>
        public App() { ThemeLibrary.DpiSupport.EnableHiDpi(); }

        /// <summary>
        /// Within this file it is assigned only by --window, from its theme= argument; Snapshot
        /// applies its own theme= directly without storing it.
        /// </summary>
        public static string CommandLineTheme;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            // Hooked first so that failures in any later startup step reach OnError.
            DispatcherUnhandledException += OnError;
            // The delegate ignores the event arguments and rebuilds the brushes on every theme
            // switch.
            ThemeLibrary.ThemeManager.ThemeChanged += delegate { Palette(); };
            // Fills the brushes now rather than waiting for a ThemeChanged event.
            Palette();

            // --window file.png [N] [1360x880] [theme=клин] — тихий снимок окна
            if (e.Args.Length >= 2 && e.Args[0] == "--window")
            {
                _quiet = true;
                // Keeps the application alive until one of the explicit Shutdown calls below,
                // whatever windows are created while rendering.
                ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                _quietLog = e.Args[1] + ".error.txt";
                try
                {
                    // Creates the output folder up front; a bare file name has an empty directory
                    // part and is skipped.
                    var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(e.Args[1]));
                    if (!string.IsNullOrEmpty(folder)) System.IO.Directory.CreateDirectory(folder);

                    var th = System.Linq.Enumerable.FirstOrDefault(e.Args, a => a.StartsWith("theme="));
                    // Applied before MainWindow is built, so the window lays out in that theme;
                    // Substring(6) strips the theme= prefix.
                    if (th != null) { CommandLineTheme = th.Substring(6); ThemeLibrary.ThemeManager.Apply(CommandLineTheme, false); }

                    int select = 0;
                    double w = 1360, h = 880;
                    // The remaining arguments may come in any order. One containing x is a size,
                    // and any other is the selection index, e.g. 3 1200x800 gives select 3, w
                    // 1200, h 800. Unparseable values throw and end up in the error file.
                    foreach (var a in System.Linq.Enumerable.Skip(e.Args, 2))
                    {
                        if (a.StartsWith("theme=")) continue;
                        if (a.ToLowerInvariant().Contains("x"))
                        {
                            var wh = a.ToLowerInvariant().Split('x');
                            w = double.Parse(wh[0]); h = double.Parse(wh[1]);
                        }
                        else select = int.Parse(a);
                    }

                    var win = new MainWindow();
                    // The selection is made before the wait so that its content is part of the
                    // layout that gets captured.
                    win.Select(select);

                    // дождаться простоя диспетчера, чтобы окно успело разложиться
                    var wait = new System.Windows.Threading.DispatcherFrame();
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                        new Action(() => { wait.Continue = false; }));
                    // PushFrame runs a nested message loop until the ContextIdle callback clears
                    // Continue, which happens after queued work of higher priority, such as layout
                    // and rendering, has run.
                    System.Windows.Threading.Dispatcher.PushFrame(wait);

                    win.SaveSnapshot(e.Args[1], w, h, true);
                }
                catch (Exception ex) { QuietFail(ex); Shutdown(1); return; }
                // Exit code 0; the catch above exits with 1 after writing the error file.
                Shutdown();
                return;
            }

            // --dump N out.txt — разбор текстом; --png N out.png — снимок
            if (e.Args.Length >= 3 && (e.Args[0] == "--dump" || e.Args[0] == "--png"))
            {
                _quiet = true;
                ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                _quietLog = e.Args[2] + ".error.txt";
                try
                {
                    var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(e.Args[2]));
                    if (!string.IsNullOrEmpty(folder)) System.IO.Directory.CreateDirectory(folder);

                    // Args[1] is the book number, and everything after the output path is passed
                    // on as key=value overrides; a non-numeric number throws into the catch below.
                    if (e.Args[0] == "--dump") Dump(int.Parse(e.Args[1]), e.Args[2], System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(e.Args, 3)));
                    else Snapshot(int.Parse(e.Args[1]), e.Args[2], System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(e.Args, 3)));
                }
                catch (Exception ex) { QuietFail(ex); Shutdown(1); return; }
                Shutdown();
                return;
            }

            // Interactive path: this is the only place where the main window is shown.
            base.OnStartup(e);
            new MainWindow().Show();
        }

        /// <summary>The brushes Ink, InkDim, Gold, Emerald and Rose follow the theme, as the figures' palette does.</summary>
        void Palette()
        {
            // Each call stores new brushes under the same five keys, built from the
            // Controls.Schemes colours current at that moment.
            Resources["Ink"] = new System.Windows.Media.SolidColorBrush(Controls.Schemes.Ink);
            Resources["InkDim"] = new System.Windows.Media.SolidColorBrush(Controls.Schemes.Dim);
            Resources["Gold"] = new System.Windows.Media.SolidColorBrush(Controls.Schemes.Gold);
            Resources["Emerald"] = new System.Windows.Media.SolidColorBrush(Controls.Schemes.Emerald);
            Resources["Rose"] = new System.Windows.Media.SolidColorBrush(Controls.Schemes.Rose);
        }

        void QuietFail(Exception ex)
        {
            try
            {
                // Writes the full exception text, stack included, and overwrites any earlier error
                // file. A failure here is swallowed so that reporting never raises a second error
                // from a catch block or from OnError.
                if (_quietLog != null) System.IO.File.WriteAllText(_quietLog, ex.ToString(), System.Text.Encoding.UTF8);
            }
            catch { }
        }

        static void Snapshot(int no, string file, string[] overrides)
        {
            // First throws if no registered system has this BookNo; that exception ends the run
            // through the caller's catch.
            var system = System.Linq.Enumerable.First(Systems.Registry.All, s => s.BookNo == no);
            var profile = new Core.Profile();
            // Every field of the system is registered before any override is applied.
            foreach (var f in system.Fields) profile.Register(f);
            foreach (var o in overrides)
            {
                var eq = o.IndexOf('=');
                // Skips arguments that have no = or that start with it, e.g. theme or =5.
                if (eq <= 0) continue;
                // theme= switches the theme instead of setting a field; because it runs before
                // rendering, it affects both images.
                if (o.StartsWith("theme=")) { ThemeLibrary.ThemeManager.Apply(o.Substring(6), false); continue; }
                // Everything after the first = is the value, so day=a=b sets day to a=b.
                profile[o.Substring(0, eq)] = o.Substring(eq + 1);
            }
            var reading = system.Compute(profile);

            // страница целиком — для проверки по книге
            var root = new System.Windows.Controls.Grid { Width = 1080, Height = 780 };
            // The page is a fixed 1080 by 780 grid, themed and then filled by ReadingView.Render,
            // and saved under the given name.
            ThemeText(root);
            Controls.ReadingView.Render(root, reading);
            Save(root, file);

            // разбор в одну колонку
            var column = new System.Windows.Controls.StackPanel { Width = 620 };
            // The second image is a 620-wide column with no height, so Save lets it grow to its
            // content. It is written next to the first as name-full.png, e.g. out/a.png gives
            // out/a-full.png.
            ThemeText(column);
            foreach (var el in Controls.ReadingView.Column(reading)) column.Children.Add(el);
            Save(column, System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)),
                System.IO.Path.GetFileNameWithoutExtension(file) + "-full.png"));
        }

        /// <summary>
        /// Binds the background and the inherited text properties by resource key, so a detached
        /// panel takes whatever theme values are current, and its children inherit the text
        /// settings.
        /// </summary>
        static void ThemeText(System.Windows.Controls.Panel p)
        {
            p.SetResourceReference(System.Windows.Controls.Panel.BackgroundProperty, "Theme.Window.Background");
            p.SetResourceReference(System.Windows.Documents.TextElement.ForegroundProperty, "Theme.Text");
            p.SetResourceReference(System.Windows.Documents.TextElement.FontFamilyProperty, "Theme.Font");
            p.SetResourceReference(System.Windows.Documents.TextElement.FontSizeProperty, "Theme.FontSize");
        }

        static void Save(System.Windows.FrameworkElement el, string file)
        {
            // Width is fixed. A NaN Height, as on the column, is measured against infinity so the
            // element takes its full content height, while the page keeps its set 780.
            el.Measure(new System.Windows.Size(el.Width, double.IsNaN(el.Height) ? double.PositiveInfinity : el.Height));
            el.Arrange(new System.Windows.Rect(el.DesiredSize));
            el.UpdateLayout();
            // At 96 DPI one pixel equals one layout unit. The height is capped at 16000, so
            // content measuring 20000 units keeps only its top 16000 pixels.
            int w = (int)Math.Ceiling(el.ActualWidth), h = (int)Math.Min(16000, Math.Ceiling(el.ActualHeight));
            var bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(w, h, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(el);
            var enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmp));
            // Overwrites any existing file.
            using (var f = System.IO.File.Create(file)) enc.Save(f);
        }

        /// <summary>
        /// Unlike the other modes, catches its own errors and records them in the output text, so
        /// the file is written even when computing the reading fails.
        /// </summary>
        static void Dump(int no, string file, string[] overrides)
        {
            var sb = new System.Text.StringBuilder();
            // дамп прогоняется с подставленными значениями полей
            try
            {
                var system = System.Linq.Enumerable.First(Systems.Registry.All, s => s.BookNo == no);
                var profile = new Core.Profile();
                foreach (var f in system.Fields) profile.Register(f);
                foreach (var o in overrides)
                {
                    var eq = o.IndexOf('=');
                    // There is no theme handling here: theme=x is stored in the profile under the
                    // key theme like any other override.
                    if (eq > 0) profile[o.Substring(0, eq)] = o.Substring(eq + 1);
                }

                sb.AppendLine("### " + system.Name + " — " + system.Book.Title);
                // Lists each field's label with its value after the overrides, before any computed
                // output.
                foreach (var f in system.Fields) sb.AppendLine("  " + f.Label + ": " + profile[f.Key]);
                sb.AppendLine();
                var reading = system.Compute(profile);
                // Each block is tested against every known type; a block that matches none adds
                // nothing.
                foreach (object b in reading.Blocks)
                {
                    // Tiles print one per line, e.g. [Label: Value · Note], with the note part
                    // only when there is one.
                    if (b is Core.TilesBlock t)
                        foreach (var tile in t.Tiles) sb.AppendLine("[" + tile.Label + ": " + tile.Value + (tile.Note != null ? " · " + tile.Note : "") + "]");
                    if (b is Core.HeadBlock h) sb.AppendLine("\n=== " + h.Text + (h.Sub != null ? " (" + h.Sub + ")" : ""));
                    if (b is Core.CardBlock c) sb.AppendLine("--- " + c.Title + "\n" + c.Text);
                    if (b is Core.CalcBlock k) sb.AppendLine("<<< " + k.Title + "\n" + k.Text + "\n>>>");
                    if (b is Core.NoteBlock n) sb.AppendLine("(" + n.Text + ")");
                    if (b is Core.VisualBlock g)
                    {
                        string st;
                        // Building each figure checks that it can be constructed; a failure is
                        // recorded on that figure's line and the dump carries on.
                        try { g.Build(); st = "built"; } catch (Exception ex) { st = "ERROR " + ex.Message; }
                        sb.AppendLine("[figure: " + g.Title + " — " + st + "]");
                    }
                }
            }
            catch (Core.NeedInput x) { sb.AppendLine("NEEDS INPUT: " + x.Message); }
            catch (Exception ex) { sb.AppendLine("ERROR: " + ex); }
            // Reached in every case above; if this write itself fails, the error propagates to
            // OnStartup's catch.
            System.IO.File.WriteAllText(file, sb.ToString(), System.Text.Encoding.UTF8);
        }

        void OnError(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Quiet modes record the error to the file and exit with code 1 instead of leaving a
            // message box waiting.
            if (_quiet) { QuietFail(e.Exception); e.Handled = true; Shutdown(1); return; }
            try
            {
                // Appends a line stamped in the sortable s format (yyyy-MM-ddTHH:mm:ss) to
                // errors.log in the profile folder; a failing write is ignored.
                System.IO.File.AppendAllText(
                    System.IO.Path.Combine(Core.Profile.Folder, "errors.log"),
                    DateTime.Now.ToString("s") + " " + e.Exception + Environment.NewLine);
            }
            catch { }
            System.Windows.MessageBox.Show(e.Exception.Message, "Numerograph",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            // Marked handled so the application keeps running after the warning.
            e.Handled = true;
        }
    }
}
