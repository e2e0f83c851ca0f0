using System.IO;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.API.Pen;
using com.Quabenor.Desktop.API.Database;
using com.Quabenor.Desktop.API.Utilities;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.DataAccess;
using com.Quabenor.Desktop.Graphics;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Settings;
using com.Quabenor.Desktop.Controls;
using System.Xml.Serialization;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    static class AFDPaths
    {
        private const string UserDataFolder = "userdata";

        public enum SpecialFolder
        {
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
