namespace ThemeLibrary
{
    /// <summary>Support for high-density screens.</summary>
    public static class DpiSupport
    {
        /// <summary>Turns on the high-density look (<see cref="ThemeManager.HiDpi"/>) from the program's start.</summary>
        public static void EnableHiDpi()
        {
            ThemeManager.HiDpi = true;
        }
    }
}
