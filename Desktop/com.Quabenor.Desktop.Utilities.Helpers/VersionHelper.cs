/*
 * Parses version strings into Version values without throwing, first retrying with an added ".0"
 * and then falling back to 0.0. Every string overload of Compare, Max and Min goes through that
 * parser, so strings and Version objects can be mixed.
 */
using System;

namespace com.Quabenor.Desktop.Utilities.Helpers
{
    public static class VersionHelper
    {
        public static Version GetVersionFromString(String s)
        {
            String verStr = s;
            if (String.IsNullOrEmpty(verStr))
            {
                return new Version("0.0");
            }
            Version version = null;
            try
            {
                version = new Version(verStr);
                return version;
            }
            catch
            {
                // A single number such as "5" makes the constructor throw, since Version needs at
                // least a major and a minor part; the retry parses "5.0".
                verStr += ".0";
            }

            try
            {
                version = new Version(verStr);
            }
            catch
            {
                // The input is still unparsable after the suffix, e.g. "abc.0", so 0.0 is
                // returned; no path returns null.
                version = new Version("0.0");
            }
            return version;
        }

        public static Int32 Compare(Version v1, Version v2)
        {
            return v1.CompareTo(v2);
        }

        public static Int32 Compare(String v1, String v2)
        {
            return Compare(GetVersionFromString(v1), GetVersionFromString(v2));
        }

        public static Int32 Compare(Version v1, String v2)
        {
            return Compare(v1, GetVersionFromString(v2));
        }
        public static Int32 Compare(String v1, Version v2)
        {
            return Compare(GetVersionFromString(v1), v2);
        }

        public static Version Max(Version v1, Version v2)
        {
            // Ties return v1. Version ranks a missing component below zero, so Max("1.2", "1.2.0")
            // returns 1.2.0.
            return (v2.CompareTo(v1) <= 0) ? v1 : v2;
        }

        public static Version Max(String v1, Version v2)
        {
            return Max(GetVersionFromString(v1), v2);
        }

        public static Version Max(Version v1, String v2)
        {
            return Max(v1, GetVersionFromString(v2));
        }

        public static Version Max(String v1, String v2)
        {
            return Max(GetVersionFromString(v1), GetVersionFromString(v2));
        }

        public static Version Min(Version v1, Version v2)
        {
            // Ties return v1 here as well, so for equal inputs Min and Max give back the same
            // object.
            return (v2.CompareTo(v1) >= 0) ? v1 : v2;
        }

        public static Version Min(String v1, Version v2)
        {
            return Min(GetVersionFromString(v1), v2);
        }

        public static Version Min(Version v1, String v2)
        {
            return Min(v1, GetVersionFromString(v2));
        }

        public static Version Min(String v1, String v2)
        {
            return Min(GetVersionFromString(v1), GetVersionFromString(v2));
        }
    }
}
