#region

using System;
using System.IO;
using System.Reflection;

#endregion

namespace com.Quabenor.Desktop.Utilities.FileSystem
{
    /// <summary>
    /// The program's folder map. Every data folder hangs under MyQuabenorFolder, which defaults to
    /// Quabenor\Desktop in the user's local application data and can be moved by the settings.
    /// </summary>
    public static class Paths
    {
        public enum SpecialFolder
        {
            MyQuabenor,
            MyQuabenorFolder,
            QuabenorDesktopRoot,
            ApplicationData,
            ApplicationRootFolder,
            UserApplicationFolder,
            DataUserRoaming,
            UserData,
            UserDatabase,
            UserHome,
            UserTemp,
            Temp,
            UserImages,
            UserTemplates,
            UserInitialTemplatesTemplates,
            UserPyop,
            UserAppProfiles,
            UserPrintablePaperProductFiles,
            Templates,
            Notebooks,
            InternalNotebooks,
            PageBackgrounds,
            BackgroundsPath,
            NotebookIconsPath,
            DesktopData_IconsNotebook,
            AppImageData,
            LSDesktopDataFiles,
            PenLocalData,
            PenData,
            PenPlugins,
            PenCommLogFiles,
            Audio,
            AFPPath,
            PrilaTro,
            Resources,
            GadgetsMarketplaceContent,
            Logs,
            MyDocuments,
            Executable,
            pluginDebugData
        }

        public enum SpecialExtension
        {
            ValidatedInk,
            smartpen
        }

        private static string _myQuabenorFolder;

        public static string MyQuabenorFolder
        {
            get
            {
                if (_myQuabenorFolder == null)
                {
                    _myQuabenorFolder = Path.Combine(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quabenor"), "Desktop");
                }
                return _myQuabenorFolder;
            }
            set { _myQuabenorFolder = value; }
        }

        public static string GetFolder(SpecialFolder folder)
        {
            switch (folder)
            {
                case SpecialFolder.MyDocuments: // Mono gives $HOME, which holds the data folder; take $HOME/Documents, kept apart from it as on Windows
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Environment.OSVersion.Platform == PlatformID.Unix ? "Documents" : "");
                case SpecialFolder.Executable:
                    return AppDomain.CurrentDomain.BaseDirectory;
                case SpecialFolder.MyQuabenor:
                case SpecialFolder.MyQuabenorFolder:
                case SpecialFolder.QuabenorDesktopRoot:
                case SpecialFolder.ApplicationData:
                case SpecialFolder.ApplicationRootFolder:
                case SpecialFolder.UserApplicationFolder:
                case SpecialFolder.DataUserRoaming:
                case SpecialFolder.UserHome:
                    return Create(MyQuabenorFolder);
            }
            return Create(Path.Combine(MyQuabenorFolder, SubFolder(folder)));
        }

        private static string SubFolder(SpecialFolder folder)
        {
            switch (folder)
            {
                case SpecialFolder.UserData:
                case SpecialFolder.UserDatabase:
                    return "data";
                case SpecialFolder.UserTemp:
                case SpecialFolder.Temp:
                    return "Temp";
                case SpecialFolder.UserTemplates:
                case SpecialFolder.Templates:
                    return "Templates";
                case SpecialFolder.UserInitialTemplatesTemplates:
                    return Path.Combine("Templates", "Initial");
                case SpecialFolder.UserPyop:
                    return "Pyop";
                case SpecialFolder.UserAppProfiles:
                    return "AppProfiles";
                case SpecialFolder.UserPrintablePaperProductFiles:
                    return "PrintablePaperProducts";
                case SpecialFolder.Notebooks:
                case SpecialFolder.InternalNotebooks:
                    return "Notebooks";
                case SpecialFolder.PageBackgrounds:
                case SpecialFolder.BackgroundsPath:
                case SpecialFolder.UserImages:
                    return "Backgrounds";
                case SpecialFolder.NotebookIconsPath:
                case SpecialFolder.DesktopData_IconsNotebook:
                    return "NotebookIcons";
                case SpecialFolder.AppImageData:
                case SpecialFolder.LSDesktopDataFiles:
                case SpecialFolder.PenLocalData:
                case SpecialFolder.PenData:
                    return "data";
                case SpecialFolder.PenPlugins:
                    return "PenPlugins";
                case SpecialFolder.PenCommLogFiles:
                case SpecialFolder.Logs:
                    return "Log";
                case SpecialFolder.Audio:
                    return "Recordings";
                case SpecialFolder.AFPPath:
                    return "AFP";
                case SpecialFolder.PrilaTro:
                    return "PrilaTro";
                case SpecialFolder.Resources:
                    return "Resources";
                case SpecialFolder.GadgetsMarketplaceContent:
                    return "Downloads";
            }
            return folder.ToString();
        }

        private static string Create(string folder)
        {
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }

        public static string GetExtension(SpecialExtension extension)
        {
            switch (extension)
            {
                case SpecialExtension.ValidatedInk:
                    return ".vink";
                default:
                    return "." + extension;
            }
        }

        public static string GetRecordingsFolder(long? penID)
        {
            return Path.Combine(GetFolder(SpecialFolder.Audio), (penID ?? -1).ToString());
        }

        public static string GetTemplateAFDFullPath(string guid)
        {
            return Path.Combine(GetFolder(SpecialFolder.InternalNotebooks), guid + ".afd");
        }

        public static string GetPaperLessTemplate()
        {
            return Path.Combine(GetFolder(SpecialFolder.Templates), "Paperless.afd");
        }

        /// <summary>Where a notebook or session from a pen is kept before the plug-ins process it, relative to the pen's transfer folder.</summary>
        public static string GetTransferHoldingPath(object sourceID, string applicationGUID, string copy)
        {
            return Path.Combine(Path.Combine("Transfer", sourceID.ToString()), applicationGUID + "_" + copy);
        }

        public static string GetTransferResourcesPath(long penID, string guid, string copy)
        {
            return Create(Path.Combine(Path.Combine(GetFolder(SpecialFolder.PenLocalData), "Resources"),
                Path.Combine(penID.ToString(), guid + "_" + copy)));
        }

        public static string GetPageBackgroundImageName(string guid, string copy, string version, string templateNumber, string size)
        {
            return String.Format("{0}_{1}_{2}_{3}_{4}.png", guid, copy, version, templateNumber, size);
        }

        public static string CreateIconName(string guid, string copy, string version, string iconName)
        {
            return String.Format("{0}_{1}_{2}_{3}.png", guid, copy, version, iconName);
        }

        public static string GetZipAudioFolderForSession(string recordingGUID)
        {
            return Path.Combine("audio", recordingGUID);
        }

        public static string GetExtractedDownloadFilesFolder(int penType, string locale)
        {
            return Create(Path.Combine(GetFolder(SpecialFolder.GadgetsMarketplaceContent), Path.Combine(penType.ToString(), locale ?? String.Empty)));
        }

        public static string GetExportNotebookPageDataFullPath(string notebookTitle, long? firstPage, long? lastPage, string extension)
        {
            string name = notebookTitle;
            if (firstPage.HasValue && lastPage.HasValue)
                name += firstPage == lastPage ? String.Format(" page {0}", firstPage) : String.Format(" pages {0}-{1}", firstPage, lastPage);
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(GetFolder(SpecialFolder.MyDocuments), name + extension);
        }

        /// <summary>The file of a page's validated ink: &lt;folder&gt;\&lt;notebookID&gt;\&lt;notebookID&gt;_&lt;pageID&gt;_&lt;rotation&gt;&lt;ext&gt;.</summary>
        public static string GetVOFileName(string folder, long notebookID, long pageID, int rotation)
        {
            return Path.Combine(Path.Combine(folder, notebookID.ToString()),
                String.Format("{0}_{1}_{2}{3}", notebookID, pageID, rotation, GetExtension(SpecialExtension.ValidatedInk)));
        }

        public static bool GetVOFileInformation(string fileName, out long notebookID, out long pageID, out int rotation)
        {
            notebookID = pageID = 0;
            rotation = 0;
            string[] parts = Path.GetFileNameWithoutExtension(fileName).Split('_');
            return parts.Length == 3 && long.TryParse(parts[0], out notebookID) && long.TryParse(parts[1], out pageID)
                   && int.TryParse(parts[2], out rotation);
        }
    }
}
