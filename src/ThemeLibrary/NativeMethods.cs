using System;
using System.Runtime.InteropServices;

namespace ThemeLibrary
{
    /// <summary>The Windows calls of the themed window: backdrop materials, blur, round region, maximised size.</summary>
    internal static class NativeMethods
    {
        const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        const int DWMWA_SYSTEMBACKDROP_TYPE = 38;
        const int WCA_ACCENT_POLICY = 19;
        const int ACCENT_ENABLE_BLURBEHIND = 3;
        const int MONITOR_DEFAULTTONEAREST = 2;

        struct AccentPolicy { public int AccentState, AccentFlags, GradientColor, AnimationId; }
        struct CompositionAttributeData { public int Attribute; public IntPtr Data; public int SizeOfData; }
        struct POINT { public int X, Y; }
        struct RECT { public int Left, Top, Right, Bottom; }
        struct MINMAXINFO { public POINT Reserved, MaxSize, MaxPosition, MinTrackSize, MaxTrackSize; }
        struct MONITORINFO { public int Size; public RECT Monitor, Work; public int Flags; }

        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);
        [DllImport("user32.dll")]
        static extern int SetWindowCompositionAttribute(IntPtr hwnd, ref CompositionAttributeData data);
        [DllImport("gdi32.dll")]
        static extern IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int width, int height);
        [DllImport("user32.dll")]
        static extern int SetWindowRgn(IntPtr hwnd, IntPtr region, bool redraw);
        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);
        [DllImport("user32.dll")]
        static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);

        /// <summary>The build number of Windows (.NET reports the true version, not the manifested one).</summary>
        public static int WindowsBuild => Environment.OSVersion.Version.Build;

        /// <summary>Windows' own Mica and Acrylic backdrops: Windows 11 22H2 (build 22621) and later.</summary>
        public static bool SupportsSystemBackdrop => WindowsBuild >= 22621;

        /// <summary>Puts Mica (or Acrylic) behind the window, in its dark or light variant.</summary>
        public static void ApplySystemBackdrop(IntPtr hwnd, bool mica, bool dark)
        {
            int value = dark ? 1 : 0;
            DwmSetWindowAttribute(hwnd, DWMWA_USE_IMMERSIVE_DARK_MODE, ref value, sizeof(int));
            value = mica ? 2 : 3;   // DWMSBT_MAINWINDOW : DWMSBT_TRANSIENTWINDOW
            DwmSetWindowAttribute(hwnd, DWMWA_SYSTEMBACKDROP_TYPE, ref value, sizeof(int));
        }

        /// <summary>Blurs what lies behind the window.</summary>
        public static void EnableBlurBehind(IntPtr hwnd)
        {
            var accent = new AccentPolicy { AccentState = ACCENT_ENABLE_BLURBEHIND };
            int size = Marshal.SizeOf(accent);
            IntPtr data = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(accent, data, false);
                var attribute = new CompositionAttributeData { Attribute = WCA_ACCENT_POLICY, Data = data, SizeOfData = size };
                SetWindowCompositionAttribute(hwnd, ref attribute);
            }
            finally { Marshal.FreeHGlobal(data); }
        }

        /// <summary>Cuts the window to a rectangle with round corners (device pixels); the system owns the region.</summary>
        public static void SetRoundRegion(IntPtr hwnd, int width, int height, int radius)
        {
            SetWindowRgn(hwnd, CreateRoundRectRgn(0, 0, width + 1, height + 1, radius * 2, radius * 2), true);
        }

        /// <summary>Fills WM_GETMINMAXINFO so that the maximised window covers its monitor's work area.</summary>
        public static void FitMaximizedToWorkArea(IntPtr hwnd, IntPtr lParam)
        {
            var monitor = new MONITORINFO { Size = Marshal.SizeOf(typeof(MONITORINFO)) };
            if (!GetMonitorInfo(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST), ref monitor)) return;
            var info = Marshal.PtrToStructure<MINMAXINFO>(lParam);
            info.MaxPosition.X = monitor.Work.Left - monitor.Monitor.Left;
            info.MaxPosition.Y = monitor.Work.Top - monitor.Monitor.Top;
            info.MaxSize.X = monitor.Work.Right - monitor.Work.Left;
            info.MaxSize.Y = monitor.Work.Bottom - monitor.Work.Top;
            Marshal.StructureToPtr(info, lParam, true);
        }
    }
}
