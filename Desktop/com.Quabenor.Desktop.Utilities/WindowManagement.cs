namespace com.Quabenor.Desktop.Utilities
{
    /// <summary>
    /// Win32 window message numbers (the page viewer's key handling).
    /// </summary>
    public static class WindowManagement
    {
        public enum WindowMessages
        {
            WM_KEYDOWN = 0x0100,
            WM_SYSKEYDOWN = 0x0104
        }
    }
}
