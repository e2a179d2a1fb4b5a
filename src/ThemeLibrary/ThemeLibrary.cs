/*
 * Declares the theme library's choice enumerations and a hand-written COM interop surface for the
 * WebView2 browser control. The enums name materials, textures, frames, families, tones,
 * decorations, icons and status levels; only DecorKind is a bit set. On the interop side, an
 * environment-completed handler delivers an ICoreWebView2Environment, its
 * CreateCoreWebView2Controller passes a controller to another completion handler, and
 * get_CoreWebView2 on that controller yields the view used to navigate, run scripts, exchange web
 * messages and reach settings. Under the default ComImport mapping a failing HRESULT surfaces as
 * an exception and a trailing out parameter becomes the return value.
 */
using System;
using System.Runtime.InteropServices;

namespace ThemeLibrary
{
    public enum WindowMaterial { None, Blur, Acrylic, Mica }

    /// <summary>
    /// None takes 0, so a default TextureKind means no texture; the rest number upward from 1 in
    /// declared order, so inserting a member renumbers every one after it.
    /// </summary>
    public enum TextureKind
    {
        None, Parchment, Lapis, Papyrus, Washi, Marble, Malachite, Obsidian,
        Brass, Aluminium, Wood, Leather, Linen, Granite, Slate, Carbon, Frost, Sand
    }

    /// <summary>
    /// As with TextureKind, None is the zero default.
    /// </summary>
    public enum FrameKind
    {
        None, TripleLine, DoubleGold, ArtNouveau, Egyptian, Engraved, Seal,
        Riveted, Meander, ArtDeco, Stitched, Celtic, Arabesque, Runic, Victorian, Poster
    }

    public enum ThemeFamily { Glass, Steel, Parchment, Stone, Terminal }

    public enum ThemeTone { Any, Dark, Light }

    /// <summary>
    /// Each member holds its own bit, so decorations combine with | and are tested with &amp; or
    /// HasFlag: Stars | Grid is 2 | 8 = 10. None is 0, and the highest bit, AmberRuled, is 65536,
    /// well inside int.
    /// </summary>
    [Flags]
    public enum DecorKind
    {
        None      = 0,
        Orbs      = 1 << 0,
        Stars     = 1 << 1,
        Vignette  = 1 << 2,
        Grid      = 1 << 3,
        Scanlines = 1 << 4,
        PolarGrid     = 1 << 5,
        Hexagons      = 1 << 6,
        Contours      = 1 << 7,
        Circuit       = 1 << 8,
        FlowerOfLife  = 1 << 9,
        Waves         = 1 << 10,
        ArtNouveau    = 1 << 11,
        WindowFlower  = 1 << 12,
        GreenPhosphor = 1 << 13,
        ForzaOrdine   = 1 << 14,
        Fleur         = 1 << 15,
        AmberRuled    = 1 << 16,
    }

    /// <summary>
    /// None is 0, so an unset icon reads as None; every other member numbers on in declared order.
    /// </summary>
    public enum IconKind
    {
        None,
        Home, Menu, Close, Plus, Minus, Check,
        ChevronLeft, ChevronRight, ChevronUp, ChevronDown,
        ArrowLeft, ArrowRight, ArrowUp, ArrowDown,
        Refresh, Undo, Redo, Search, Filter, Sort, MoreHorizontal, MoreVertical,
        ExternalLink, Link, Copy, Cut, Paste, Edit, Trash, Save,
        Download, Upload, Share, Print,
        File, FileText, Folder, FolderOpen, Archive,
        Image, Music, Video, Code, Database, HardDrive, Cloud,
        Info, Warning, Error, Success, Help,
        Bell, Lock, Unlock, Key, Shield, Eye, EyeOff,
        User, Users, Mail, Chat, Phone, Globe, Wifi, Send,
        Clock, Calendar, Hourglass, History,
        Settings, Sliders, Wrench, Power,
        Play, Pause, Stop, SkipForward, SkipBack, Volume, Mute, Microphone,
        LineChart, BarChart, PieChart, Table, List, Grid,
        Layers, Tag, Bookmark, Star, Heart, Flag, Pin, Map, Compass,
        Sun, Moon, Hexagram, Pentagram, EyeOfProvidence, Ankh, Saturn,
        Candle, Crystal, Scroll, Book, Quill, Infinity, YinYang,
        Fire, Water, Wind, Mountain,
        AlchemyFire, AlchemyWater, AlchemyAir, AlchemyEarth,
        Mercury, Sulfur, Salt, Cards, Zodiac
    }

    public enum BadgeKind { Accent, Success, Warning, Danger, Neutral }

    public enum NotificationKind { Info, Success, Warning, Error }

    /// <summary>
    /// Same names as BadgeKind in a different order, so the integers do not line up: Success is 0
    /// here and 1 in BadgeKind, and a numeric cast from BadgeKind.Success lands on
    /// GaugeZoneLevel.Warning.
    /// </summary>
    public enum GaugeZoneLevel { Success, Warning, Danger, Accent }

    public enum ColorHarmony { Any, Complementary, Analogous, Triadic, SplitComplementary, Tetradic, Monochrome }

    public delegate void SearchRequestedEventHandler(object sender, SearchRequestedEventArgs e);
}

namespace ThemeLibrary.WebView2Interop
{
    /// <summary>
    /// Holds the 64-bit registration token an add_ event method returns; passing the same value to
    /// the matching remove_ method detaches that handler.
    /// </summary>
    public struct EventToken { public long Value; }

    /// <summary>
    /// Laid out field for field like a Win32 RECT; Right and Bottom are edges, not sizes, so Left
    /// 10 and Right 310 give a width of 300.
    /// </summary>
    public struct NativeRect { public int Left, Top, Right, Bottom; }
}

namespace ThemeLibrary.WebView2Interop
{
    // Member order mirrors WebView2's own IDL exactly (slot numbers are load-bearing for the
    // vtable, not documentation).

    // ---- ICoreWebView2 ------------------------------------------------------------------

    [ComImport, Guid("76eceacb-0462-4d94-ac83-423a6793775e"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2
    {
        // ICoreWebView2Settings get_Settings(out)
        ICoreWebView2Settings get_Settings();
        // HRESULT get_Source(out LPWSTR*)
        [return: MarshalAs(UnmanagedType.LPWStr)] string get_Source();
        // HRESULT Navigate(LPCWSTR uri)
        void Navigate([MarshalAs(UnmanagedType.LPWStr)] string uri);
        // HRESULT NavigateToString(LPCWSTR htmlContent)
        void NavigateToString([MarshalAs(UnmanagedType.LPWStr)] string htmlContent);
        /// <summary>
        /// Each of these empty declarations occupies one vtable slot, two per event, so that
        /// add_NavigationCompleted and every later member reach their real entries; deleting or
        /// reordering any of them shifts every later call onto the wrong native method.
        /// </summary>
        void _add_NavigationStarting(); void _remove_NavigationStarting();
        void _add_ContentLoading(); void _remove_ContentLoading();
        void _add_SourceChanged(); void _remove_SourceChanged();
        void _add_HistoryChanged(); void _remove_HistoryChanged();
        /// <summary>
        /// Keep the returned token; remove_NavigationCompleted needs it to detach the handler.
        /// </summary>
        EventToken add_NavigationCompleted(ICoreWebView2NavigationCompletedEventHandler handler);
        void remove_NavigationCompleted(EventToken token);
        void _add_FrameNavigationStarting(); void _remove_FrameNavigationStarting();
        void _add_FrameNavigationCompleted(); void _remove_FrameNavigationCompleted();
        void _add_ScriptDialogOpening(); void _remove_ScriptDialogOpening();
        void _add_PermissionRequested(); void _remove_PermissionRequested();
        void _add_ProcessFailed(); void _remove_ProcessFailed();
        /// <summary>
        /// The completion handler travels as a raw interface pointer rather than a typed handler
        /// interface.
        /// </summary>
        void AddScriptToExecuteOnDocumentCreated([MarshalAs(UnmanagedType.LPWStr)] string javaScript, IntPtr handler);
        void RemoveScriptToExecuteOnDocumentCreated([MarshalAs(UnmanagedType.LPWStr)] string id);
        // HRESULT ExecuteScript(LPCWSTR javaScript, ICoreWebView2ExecuteScriptCompletedHandler*)
        void ExecuteScript([MarshalAs(UnmanagedType.LPWStr)] string javaScript,
                           ICoreWebView2ExecuteScriptCompletedHandler handler);
        // HRESULT CapturePreview(COREWEBVIEW2_CAPTURE_PREVIEW_IMAGE_FORMAT, IStream*, ICoreWebView2CapturePreviewCompletedHandler*)
        void CapturePreview(int imageFormat, System.Runtime.InteropServices.ComTypes.IStream imageStream,
                           ICoreWebView2CapturePreviewCompletedHandler handler);
        void Reload();
        /// <summary>
        /// Two slots for the two payload forms, JSON text or a plain string; messages from the page
        /// come back through add_WebMessageReceived below.
        /// </summary>
        void PostWebMessageAsJson([MarshalAs(UnmanagedType.LPWStr)] string webMessageAsJson);
        void PostWebMessageAsString([MarshalAs(UnmanagedType.LPWStr)] string webMessageAsString);
        EventToken add_WebMessageReceived(ICoreWebView2WebMessageReceivedEventHandler handler);
        void remove_WebMessageReceived(EventToken token);
        /// <summary>
        /// Like the underscored event pairs, this single declaration only holds its slot in the
        /// order.
        /// </summary>
        void _CallDevToolsProtocolMethod();
        uint get_BrowserProcessId();
        /// <summary>
        /// These return a Win32 BOOL as int: zero means false and any other value true.
        /// </summary>
        int get_CanGoBack();
        int get_CanGoForward();
        void GoBack();
        void GoForward();
        void _GetDevToolsProtocolEventReceiver();
        void Stop();
        void _add_NewWindowRequested(); void _remove_NewWindowRequested();
        void _add_DocumentTitleChanged(); void _remove_DocumentTitleChanged();
        // HRESULT get_DocumentTitle(out LPWSTR*)
        [return: MarshalAs(UnmanagedType.LPWStr)] string get_DocumentTitle();
    }

    // ---- ICoreWebView2CapturePreviewCompletedHandler ------------------------------------

    [ComImport, Guid("697e05e9-3d8f-45fa-96f4-8ffe1ededaf5"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2CapturePreviewCompletedHandler
    {
        // void Invoke(HRESULT errorCode) — the captured image is written to the IStream passed
        // to CapturePreview.
        void Invoke(int errorCode);
    }

    // ---- ICoreWebView2Controller --------------------------------------------------------

    [ComImport, Guid("4d00c0d1-9434-4eb6-8078-8697a560334f"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2Controller
    {
        /// <summary>
        /// Visibility travels as a BOOL in int form, zero meaning hidden.
        /// </summary>
        int get_IsVisible();
        void put_IsVisible(int isVisible);
        /// <summary>
        /// Bounds pass by value as a NativeRect; SetBoundsAndZoomFactor below changes bounds and
        /// zoom in one call.
        /// </summary>
        NativeRect get_Bounds();
        void put_Bounds(NativeRect bounds);
        double get_ZoomFactor();
        void put_ZoomFactor(double zoomFactor);
        void _add_ZoomFactorChanged(); void _remove_ZoomFactorChanged();
        void SetBoundsAndZoomFactor(NativeRect bounds, double zoomFactor);
        void MoveFocus(int reason);
        void _add_MoveFocusRequested(); void _remove_MoveFocusRequested();
        void _add_GotFocus(); void _remove_GotFocus();
        void _add_LostFocus(); void _remove_LostFocus();
        void _add_AcceleratorKeyPressed(); void _remove_AcceleratorKeyPressed();
        /// <summary>
        /// The parent window handle is an HWND carried as IntPtr.
        /// </summary>
        IntPtr get_ParentWindow();
        void put_ParentWindow(IntPtr parentWindow);
        void NotifyParentWindowPositionChanged();
        void Close();
        // HRESULT get_CoreWebView2(out ICoreWebView2**)
        ICoreWebView2 get_CoreWebView2();
    }

    /// <summary>
    /// Restates every ICoreWebView2Controller member in the same order before adding its own,
    /// because a ComImport interface's vtable is built only from the members it declares itself;
    /// inheriting from the first interface would leave these slots out.
    /// </summary>
    [ComImport, Guid("c979903e-d4ca-4228-92eb-47ee3fa96eab"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2Controller2
    {
        int get_IsVisible();
        void put_IsVisible(int isVisible);
        NativeRect get_Bounds();
        void put_Bounds(NativeRect bounds);
        double get_ZoomFactor();
        void put_ZoomFactor(double zoomFactor);
        void _add_ZoomFactorChanged(); void _remove_ZoomFactorChanged();
        void SetBoundsAndZoomFactor(NativeRect bounds, double zoomFactor);
        void MoveFocus(int reason);
        void _add_MoveFocusRequested(); void _remove_MoveFocusRequested();
        void _add_GotFocus(); void _remove_GotFocus();
        void _add_LostFocus(); void _remove_LostFocus();
        void _add_AcceleratorKeyPressed(); void _remove_AcceleratorKeyPressed();
        IntPtr get_ParentWindow();
        void put_ParentWindow(IntPtr parentWindow);
        void NotifyParentWindowPositionChanged();
        void Close();
        ICoreWebView2 get_CoreWebView2();
        /// <summary>
        /// The two background-colour accessors take the slots after get_CoreWebView2; the colour is
        /// a WebColor, whose alpha comes first in its layout.
        /// </summary>
        WebColor get_DefaultBackgroundColor();
        void put_DefaultBackgroundColor(WebColor color);
    }

    // COREWEBVIEW2_COLOR
    public struct WebColor { public byte A, R, G, B; }

    // ---- handlers -----------------------------------------------------------------------

    [ComImport, Guid("6c4819f3-c9b7-4260-8127-c9f5bde7f68c"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2CreateCoreWebView2ControllerCompletedHandler
    {
        // HRESULT Invoke(HRESULT errorCode, ICoreWebView2Controller* controller)
        void Invoke(int errorCode, ICoreWebView2Controller controller);
    }

    /// <summary>
    /// errorCode is an HRESULT, zero or positive for success and negative for failure; the
    /// environment delivered here offers CreateCoreWebView2Controller, whose own handler in turn
    /// receives the controller.
    /// </summary>
    [ComImport, Guid("4e8a3389-c9d8-4bd2-b6b5-124fee6cc14d"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2CreateCoreWebView2EnvironmentCompletedHandler
    {
        // HRESULT Invoke(HRESULT errorCode, ICoreWebView2Environment* environment)
        void Invoke(int errorCode, ICoreWebView2Environment environment);
    }

    // ---- ICoreWebView2Environment -------------------------------------------------------

    [ComImport, Guid("b96d755e-0319-4e92-a296-23436f46a1fc"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2Environment
    {
        // HRESULT CreateCoreWebView2Controller(HWND parentWindow, handler*)
        void CreateCoreWebView2Controller(IntPtr parentWindow,
                                          ICoreWebView2CreateCoreWebView2ControllerCompletedHandler handler);
        // HRESULT CreateWebResourceResponse(IStream*, int, LPCWSTR, LPCWSTR, ICoreWebView2WebResourceResponse**)
        void _CreateWebResourceResponse();
        // HRESULT get_BrowserVersionString(out LPWSTR*)
        [return: MarshalAs(UnmanagedType.LPWStr)] string get_BrowserVersionString();
    }

    // ---- ExecuteScript handler ----------------------------------------------------------

    [ComImport, Guid("49511172-cc67-4bca-9923-137112f4c4cc"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2ExecuteScriptCompletedHandler
    {
        // HRESULT Invoke(HRESULT errorCode, LPCWSTR resultObjectAsJson)
        void Invoke(int errorCode, [MarshalAs(UnmanagedType.LPWStr)] string resultObjectAsJson);
    }

    // ---- NavigationCompleted ------------------------------------------------------------

    [ComImport, Guid("30d68b7d-20d9-4752-a9ca-ec8448fbb5c1"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2NavigationCompletedEventArgs
    {
        /// <summary>
        /// Each get-only property fills one vtable slot, just as a get_ method does, so the two
        /// styles sit together without shifting the order; IsSuccess is a BOOL as int.
        /// </summary>
        int IsSuccess { get; }
        int WebErrorStatus { get; }
        ulong get_NavigationId();
    }

    [ComImport, Guid("d33a35bf-1c49-4f98-93ab-006e0533fe1c"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2NavigationCompletedEventHandler
    {
        // HRESULT Invoke(ICoreWebView2*, ICoreWebView2NavigationCompletedEventArgs*)
        void Invoke(ICoreWebView2 sender, ICoreWebView2NavigationCompletedEventArgs args);
    }

    // ---- Settings -----------------------------------------------------------------------

    [ComImport, Guid("e562e4f0-d7fa-43ac-8d71-c05150499f00"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2Settings
    {
        /// <summary>
        /// Each setting is a get/put pair in adjacent slots, and every value is a BOOL as int, zero
        /// meaning off.
        /// </summary>
        int get_IsScriptEnabled();
        void put_IsScriptEnabled(int value);
        int get_IsWebMessageEnabled();
        void put_IsWebMessageEnabled(int value);
        int get_AreDefaultScriptDialogsEnabled();
        void put_AreDefaultScriptDialogsEnabled(int value);
        int get_IsStatusBarEnabled();
        void put_IsStatusBarEnabled(int value);
        int get_AreDevToolsEnabled();
        void put_AreDevToolsEnabled(int value);
        int get_AreDefaultContextMenusEnabled();
        void put_AreDefaultContextMenusEnabled(int value);
        int get_AreHostObjectsAllowed();
        void put_AreHostObjectsAllowed(int value);
        int get_IsZoomControlEnabled();
        void put_IsZoomControlEnabled(int value);
        int get_IsBuiltInErrorPageEnabled();
        void put_IsBuiltInErrorPageEnabled(int value);
    }

    // ---- WebMessageReceived -------------------------------------------------------------

    [ComImport, Guid("0f99a40c-e962-4207-9e92-e3d542eff849"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2WebMessageReceivedEventArgs
    {
        [return: MarshalAs(UnmanagedType.LPWStr)] string get_Source();
        /// <summary>
        /// Declared as a property, it still fills exactly one slot between get_Source and
        /// TryGetWebMessageAsString.
        /// </summary>
        string WebMessageAsJson { [return: MarshalAs(UnmanagedType.LPWStr)] get; }
        [return: MarshalAs(UnmanagedType.LPWStr)] string TryGetWebMessageAsString(); // COM method, not a property
    }

    /// <summary>
    /// Its Invoke receives the sending ICoreWebView2 and the arguments of a message posted from the
    /// page.
    /// </summary>
    [ComImport, Guid("57213f19-00e6-49fa-8e07-898ea01ecbd2"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICoreWebView2WebMessageReceivedEventHandler
    {
        // HRESULT Invoke(ICoreWebView2*, args*)
        void Invoke(ICoreWebView2 sender, ICoreWebView2WebMessageReceivedEventArgs args);
    }
}
