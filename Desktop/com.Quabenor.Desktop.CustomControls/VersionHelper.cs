/*
 * Builds a version string from the running assembly's version numbers and a revision read from an
 * embedded text resource. GetVersionInfo first scans one resource for a line starting "LAST
 * CHANGED REV: ". If it finds one, it returns the assembly's major, minor and revision, with that
 * value as Build. If the resource is missing or reading fails, it falls back to major, minor and
 * the assembly's build component, taking Build from GetBuildNumber. GetBuildNumber scans a second
 * resource the same way and yields "0" when it cannot. VersionInformation holds the four parts as
 * strings and formats them.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// Holds the four version parts as strings; ToString needs Build to be non-null, since it reads
    /// Build.Length.
    /// </summary>
    public class VersionInformation
    {
        public String Major;
        public String Minor;
        public String Build;
        public String Revision;

        //return string representation of Major.Minor.Revision[.Build]
        public override string ToString()
        {
            String ret = "";
            // An empty Build drops the fourth part: Major "2", Minor "5", Revision "7" with Build
            // "" gives "2.5.7", while Build "1234" gives "2.5.7.1234".
            if (Build.Length > 0)
            {
                ret += String.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);
            }
            else
            {
                ret += String.Format("{0}.{1}.{2}", Major, Minor, Revision);
            }

            return ret;
        }
    }

    public static class VersionHelper
    {
        public static VersionInformation GetVersionInfo()
        {
            string name = "com.Quabenor.LDSlim.Resources.svn.Info";
            // A null stream means no resource has this name, and control goes straight to the
            // fallback below.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            if (stream != null)
            {
                try
                {
                    string build;
                    TextReader reader = new StreamReader(stream);
                    build = reader.ReadLine();
                    if (build != null)
                    {
                        // Upper-casing with the invariant culture makes the prefix match work
                        // whatever the casing in the file and whatever the current culture.
                        build = build.ToUpper(CultureInfo.InvariantCulture);
                        // Skips lines until the marker. If there is none, ReadLine returns null,
                        // the call on it throws, and the catch below logs the error and drops to
                        // the fallback. Example: "Last Changed Rev: 1234" becomes "1234" once the
                        // prefix is removed and trimmed.
                        while (!build.StartsWith("LAST CHANGED REV: "))
                        {
                            build = reader.ReadLine().ToUpper(CultureInfo.InvariantCulture);
                        }

                        if (build.StartsWith("LAST CHANGED REV: "))
                        {
                            build = build.Replace("LAST CHANGED REV: ", "");
                            build = build.Trim();

                            VersionInformation version = new VersionInformation
                                                             {
                                                                 Major = Assembly.GetExecutingAssembly().
                                                                     GetName().Version.Major.ToString(),
                                                                 Minor = Assembly.GetExecutingAssembly().
                                                                     GetName().Version.Minor.ToString(),
                                                                 Revision = Assembly.GetExecutingAssembly().
                                                                     GetName().Version.Revision.ToString(),
                                                                 Build = build
                                                             };
                            return version;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(String.Format("Exception during GetVersionInfo: {0}", ex.Message));
                }
            }

            VersionInformation version2 = new VersionInformation
                                              {
                                                  Major = Assembly.GetExecutingAssembly().GetName().Version.Major.
                                                              ToString(),
                                                  Minor = Assembly.GetExecutingAssembly().GetName().Version.Minor.
                                                              ToString(),
                                                  Revision = Assembly.GetExecutingAssembly().GetName().Version.Build.
                                                                 ToString(),
                                                  Build = GetBuildNumber()
                                              };
            return version2;
        }

        private static string GetBuildNumber()
        {
            // Stays "0" unless a marker line is fully parsed; exceptions are swallowed, so the
            // caller always gets a string.
            string build = "0";
            string name = "com.Quabenor.Desktop.Resources.svn.Info";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            if (stream != null)
            {
                try
                {
                    string line;
                    TextReader reader = new StreamReader(stream);
                    line = reader.ReadLine();
                    if (line != null)
                    {
                        line = line.ToUpper(CultureInfo.InvariantCulture);
                        while (!line.StartsWith("LAST CHANGED REV: "))
                        {
                            line = reader.ReadLine().ToUpper(CultureInfo.InvariantCulture);
                        }

                        if (line.StartsWith("LAST CHANGED REV: "))
                        {
                            line = line.Replace("LAST CHANGED REV: ", "");
                            build = line.Trim();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return build;
        }
    }
}
