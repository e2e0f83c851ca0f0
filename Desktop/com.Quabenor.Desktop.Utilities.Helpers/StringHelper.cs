using System.Globalization;

namespace com.Quabenor.Desktop.Utilities.Helpers
{
    public static class StringHelper
    {
        private static readonly string[] _units = { "bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, e.g. "1.5 MB".
        /// </summary>
        public static string FormatBytes(this long bytes)
        {
            return FormatBytes((ulong)bytes);
        }

        public static string FormatBytes(ulong bytes)
        {
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < _units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return (unit == 0 ? size.ToString("0", CultureInfo.CurrentCulture) : size.ToString("0.#", CultureInfo.CurrentCulture)) + " " + _units[unit];
        }
    }
}
