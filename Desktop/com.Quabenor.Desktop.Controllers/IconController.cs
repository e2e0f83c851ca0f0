using System;
using System.Windows.Forms;
using System.IO;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.FileSystem;
using System.Drawing;

namespace com.Quabenor.Desktop.Controllers
{
    class IconController
    {
        #region Constants

        // extension to look for in the icon folder
        private const String IconImageExtension = ".Png";
        private const string DefaultIconName = "DEFAULT_REGULAR";
        private const string DefaultArchivedIconName = "DEFAULT_ARCHIVED";

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the icons for notebooks.
        /// </summary>
        /// <param name="iconImageList">The icon image list.</param>
        public static void LoadIconsForNotebooks(ImageList iconImageList)
        {
            String folderPath = Paths.GetFolder(Paths.SpecialFolder.Notebooks);

            // add the icons for existing notebooks
            if (Directory.Exists(folderPath))
            {
                // get the icons
                String[] filePaths = Directory.GetFiles(folderPath, "*.Png");

                if ((filePaths != null) && (filePaths.Length > 0))
                {
                    foreach (String filePath in filePaths)
                    {
                        Image image = Image.FromFile(filePath);
                        iconImageList.Images.Add(Path.GetFileNameWithoutExtension(filePath), image);
                    }
                }
            }

            iconImageList.Images.Add(DefaultIconName, Quabenor.Desktop.Resources.Art.Art.paper_products);
            iconImageList.Images.Add(DefaultArchivedIconName, Quabenor.Desktop.Resources.Art.Art.archived_paper_products);
        }

        /// <summary>
        /// This function will return the proper index for any icon name passed in.  If the icon does not exist,
        /// it will pass back the index of the default icon.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <returns></returns>
        internal static int GetNotebookIconIndex(String iconName, ImageList srcList, NotebookModel.NotebookState state)
        {
            int iconIndex = srcList.Images.IndexOfKey(Path.GetFileNameWithoutExtension(iconName));

            if (iconIndex == -1)
            {
                if (state == NotebookModel.NotebookState.Current)
                {
                    iconIndex = srcList.Images.IndexOfKey(DefaultIconName);
                }
                else
                {
                    iconIndex = srcList.Images.IndexOfKey(DefaultArchivedIconName);
                }
            }
            if (iconIndex <= -1)
            {
                return iconIndex;
            }

            return iconIndex;
        }

        #endregion
    }
}
