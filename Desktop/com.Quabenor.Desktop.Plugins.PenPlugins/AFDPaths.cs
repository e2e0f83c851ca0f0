/*
 * Maps each SpecialFolder value to a relative folder name. Only RubImages is nested: it combines
 * the Backgrounds folder name with "rubImages". Any value that no case matches, such as an integer
 * cast to the enum, returns null.
 */
using System.IO;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using System.Xml.Serialization;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    static class AFDPaths
    {
        private const string UserDataFolder = "userdata";

        public enum SpecialFolder
        {
            /// <summary>
            /// Icons is set explicitly to 0, so the members that follow take the values 1 to 4.
            /// </summary>
            Icons = 0,
            Backgrounds,
            RootUserData,
            RubImages,
            Strokes
        }

        internal static string GetFolder(SpecialFolder fldType)
        {
            switch (fldType)
            {
                case SpecialFolder.RootUserData:
                    {
                        return UserDataFolder;
                    }
                case SpecialFolder.Icons:
                    {
                        return "icon";
                    }

                case SpecialFolder.Backgrounds:
                    {
                        return "lsac_data";
                    }

                case SpecialFolder.RubImages:
                    {
                        // With a backslash separator this yields "lsac_data\rubImages".
                        return Path.Combine(GetFolder(SpecialFolder.Backgrounds), "rubImages");
                    }
                case SpecialFolder.Strokes:
                    {
                        return "data";

                    }
            }
            return null;
        }


    }
}
