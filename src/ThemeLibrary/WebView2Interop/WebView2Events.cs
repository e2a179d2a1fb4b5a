/*
 * Connects the WebView2 COM API to managed code. Small handler classes implement the completion
 * and event interfaces by forwarding their arguments to a stored delegate, while WebViewRuntime
 * finds and loads the installed runtime itself. Find reads the runtime's registry client keys and,
 * once a match is found, caches its version and DLL path. CreateEnvironment uses that path to load
 * EmbeddedBrowserWebView.dll, binds its internal export and starts environment creation; the
 * result comes back through an EnvironmentCompleted handler. ReadAll turns a COM IStream, such as
 * one from CreateStreamOnHGlobal, into a byte array.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ThemeLibrary.WebView2Interop
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented handler interface to COM; Invoke hands
    /// the error code and environment straight to the caller's delegate.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class EnvironmentCompleted : ICoreWebView2CreateCoreWebView2EnvironmentCompletedHandler
    {
        private readonly Action<int, ICoreWebView2Environment> done;
        public EnvironmentCompleted(Action<int, ICoreWebView2Environment> done) { this.done = done; }
        public void Invoke(int errorCode, ICoreWebView2Environment environment) { done(errorCode, environment); }
    }

    /// <summary>
    /// Same pattern for controller creation: native code calls Invoke, and the delegate receives
    /// the error code and the controller.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ControllerCompleted : ICoreWebView2CreateCoreWebView2ControllerCompletedHandler
    {
        private readonly Action<int, ICoreWebView2Controller> done;
        public ControllerCompleted(Action<int, ICoreWebView2Controller> done) { this.done = done; }
        public void Invoke(int errorCode, ICoreWebView2Controller controller) { done(errorCode, controller); }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class NavigationCompleted : ICoreWebView2NavigationCompletedEventHandler
    {
        private readonly Action<bool, int> done;
        public NavigationCompleted(Action<bool, int> done) { this.done = done; }
        public void Invoke(ICoreWebView2 sender, ICoreWebView2NavigationCompletedEventArgs args)
        {
            // IsSuccess arrives as an int, so any non-zero value counts as success; the web error
            // status is passed on as a raw int.
            done(args.IsSuccess != 0, args.WebErrorStatus);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class WebMessageReceived : ICoreWebView2WebMessageReceivedEventHandler
    {
        private readonly Action<string> received;
        public WebMessageReceived(Action<string> received) { this.received = received; }
        public void Invoke(ICoreWebView2 sender, ICoreWebView2WebMessageReceivedEventArgs args)
        {
            // Passes the message on as JSON text; decoding is left to the delegate.
            received(args.WebMessageAsJson);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ScriptCompleted : ICoreWebView2ExecuteScriptCompletedHandler
    {
        private readonly Action<int, string> done;
        public ScriptCompleted(Action<int, string> done) { this.done = done; }
        /// <summary>
        /// resultObjectAsJson is the script's result serialized as JSON.
        /// </summary>
        public void Invoke(int errorCode, string resultObjectAsJson) { done(errorCode, resultObjectAsJson); }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class CaptureCompleted : ICoreWebView2CapturePreviewCompletedHandler
    {
        private readonly Action<int> done;
        public CaptureCompleted(Action<int> done) { this.done = done; }
        /// <summary>
        /// Only an error code is reported; the image goes into the stream supplied when the capture
        /// was started.
        /// </summary>
        public void Invoke(int errorCode) { done(errorCode); }
    }

    public static class WebViewRuntime
    {
        /// <summary>
        /// Registry client key of the runtime, read under both the machine and user hives;
        /// ClientKey32 is its WOW6432Node view.
        /// </summary>
        private const string ClientKey = @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
        private const string ClientKey32 = @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryEx(string path, IntPtr file, uint flags);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string name);

        /// <summary>
        /// LOAD_WITH_ALTERED_SEARCH_PATH: the DLL's own folder is searched for its dependencies.
        /// </summary>
        private const uint LoadWithAlteredSearchPath = 0x00000008;

        /// <summary>
        /// Signature of the DLL's internal export. The U1 bool is marshalled as one byte, and the
        /// handler is passed as a COM interface.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int CreateEnvironmentInternal(
            [MarshalAs(UnmanagedType.U1)] bool checkRunningInstance,
            int runtimeType,
            [MarshalAs(UnmanagedType.LPWStr)] string userDataFolder,
            IntPtr environmentOptions,
            ICoreWebView2CreateCoreWebView2EnvironmentCompletedHandler handler);

        /// <summary>
        /// Bound on the first CreateEnvironment and reused afterwards; the loaded module is never
        /// freed.
        /// </summary>
        private static CreateEnvironmentInternal create;
        /// <summary>
        /// Set together with dllPath by Find, and only when a matching DLL exists; both stay null
        /// otherwise.
        /// </summary>
        private static string version;
        private static string dllPath;

        /// <summary>
        /// With IntPtr.Zero as hGlobal, ole32 allocates the memory itself; deleteOnRelease true
        /// frees that memory when the stream is released.
        /// </summary>
        [DllImport("ole32")]
        public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, [MarshalAs(UnmanagedType.Bool)] bool deleteOnRelease, out IStream stream);

        public static string Version
        {
            // Null when no runtime is found.
            get { Find(); return version; }
        }

        public static bool IsAvailable
        {
            get { Find(); return dllPath != null; }
        }

        private static void Find()
        {
            // Returns at once after a successful search. An unsuccessful search leaves both fields
            // null, so every later call scans the registry again.
            if (version != null || dllPath != null) return;

            var roots = new[] { Microsoft.Win32.Registry.LocalMachine, Microsoft.Win32.Registry.CurrentUser };
            var keys = new[] { ClientKey32, ClientKey };
            // Search order is the machine hive before the user hive, and within each the
            // WOW6432Node key before the native one; the first usable entry wins.
            foreach (var root in roots)
            foreach (var keyName in keys)
            try
            {
                using (var key = root.OpenSubKey(keyName))
                {
                    if (key == null) continue;
                    var pv = key.GetValue("pv") as string;
                    var location = key.GetValue("location") as string;
                    if (string.IsNullOrEmpty(pv) || pv == "0.0.0.0") continue;
                    // Without a location value, the default install folder under Program Files
                    // (x86) is assumed.
                    if (string.IsNullOrEmpty(location))
                        location = System.IO.Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                            @"Microsoft\EdgeWebView\Application");

                    // In a 64-bit process, e.g.
                    // location\pv\EBWebView\x64\EmbeddedBrowserWebView.dll; if the file is
                    // missing, the search moves to the next key.
                    var candidate = System.IO.Path.Combine(location, pv, "EBWebView", Arch, "EmbeddedBrowserWebView.dll");
                    if (!System.IO.File.Exists(candidate)) continue;

                    version = pv;
                    dllPath = candidate;
                    return;
                }
            }
            catch (System.Security.SecurityException) { }
            catch (System.IO.IOException) { }
        }

        /// <summary>
        /// Follows the bitness of the process rather than the OS, since the DLL must match the
        /// process that loads it.
        /// </summary>
        private static string Arch => Environment.Is64BitProcess ? "x64" : "x86";

        public static void CreateEnvironment(string userDataFolder, Action<int, ICoreWebView2Environment> done)
        {
            Find();
            // Throws before touching native code when Find located nothing.
            if (dllPath == null) throw new InvalidOperationException("WebView2 Runtime не установлен.");

            if (create == null)
            {
                var module = LoadLibraryEx(dllPath, IntPtr.Zero, LoadWithAlteredSearchPath);
                if (module == IntPtr.Zero)
                    throw new InvalidOperationException("Не загрузился " + dllPath + " (ошибка " + Marshal.GetLastWin32Error() + ").");
                // Export names are ANSI strings, hence CharSet.Ansi on GetProcAddress.
                var function = GetProcAddress(module, "CreateWebViewEnvironmentWithOptionsInternal");
                if (function == IntPtr.Zero)
                    throw new InvalidOperationException("В " + dllPath + " нет CreateWebViewEnvironmentWithOptionsInternal.");
                create = (CreateEnvironmentInternal)Marshal.GetDelegateForFunctionPointer(function, typeof(CreateEnvironmentInternal));
            }

            // CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(userDataFolder);
            // Adds --force-color-profile=srgb to the process-wide browser arguments unless it is
            // already present in any letter case, and keeps existing arguments. For example, an
            // empty value gives --force-color-profile=srgb, and --foo gives --foo
            // --force-color-profile=srgb. It is set before the call so the browser started by that
            // call sees it.
            var args = Environment.GetEnvironmentVariable("WEBVIEW2_ADDITIONAL_BROWSER_ARGUMENTS") ?? "";
            if (args.IndexOf("--force-color-profile=srgb", StringComparison.OrdinalIgnoreCase) < 0)
                Environment.SetEnvironmentVariable("WEBVIEW2_ADDITIONAL_BROWSER_ARGUMENTS", (args + " --force-color-profile=srgb").Trim());

            // Passes checkRunningInstance true, runtime type 0 and no options object. A negative
            // HRESULT throws here; otherwise the outcome arrives later through done.
            int result = create(true, 0, userDataFolder, IntPtr.Zero, new EnvironmentCompleted(done));
            if (result < 0) Marshal.ThrowExceptionForHR(result);
        }

        public static byte[] ReadAll(IStream stream)
        {
            System.Runtime.InteropServices.ComTypes.STATSTG stat = new System.Runtime.InteropServices.ComTypes.STATSTG();
            // Flag 1 (STATFLAG_NONAME) skips returning the stream name; only cbSize is used, e.g.
            // a 2048-byte stream gives a 2048-byte buffer.
            stream.Stat(out stat, 1);
            var buffer = new byte[stat.cbSize];
            // Seeks to the start (origin 0) so that the single Read begins at the first byte
            // whatever the current position is.
            stream.Seek(0, 0, IntPtr.Zero);
            // Read needs a pointer for its bytes-read count; that count is then discarded along
            // with the memory in finally.
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            try { stream.Read(buffer, buffer.Length, read); }
            finally { Marshal.FreeHGlobal(read); }
            return buffer;
        }
    }
}
