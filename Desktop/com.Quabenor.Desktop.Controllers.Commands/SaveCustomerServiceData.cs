/*
 * Collects .log files from the pen-communication log folder and the desktop data root, asks the
 * user where to save them, and zips them into that file. DoExecute drives the whole path. It stops
 * quietly if the log folder is missing, shows a notice if no logs are found, and stops if the save
 * dialog is cancelled. Otherwise it adds each file to the archive and shows a confirmation. Any
 * exception along the way is logged and shown in an error dialog, and that case alone returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Zip;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Save Customer Services data to file
    /// </summary>
    internal class SaveCustomerServiceData : WindowsCommand
    {
        private readonly MainForm _mainform; //main form, used for dialog ownership

        /// <summary>
        /// Saves customer service data to a file
        /// </summary>
        public const string CommandName = "SaveCustomerServiceData";

        /// <summary>
        /// Creates a new instance of the SaveCustomerServiceData class
        /// </summary>
        /// <param name="mainForm">passed on to base ctor.</param>
        /// <param name="autoStateControls">passed on to base ctor.</param>
        public SaveCustomerServiceData(MainForm mainForm, params object[] autoStateControls)
            : base(CommandName,autoStateControls)
        {
            _mainform = mainForm;
        }

        /// <summary>
        /// Wraps a SaveFileDialog that opens on the desktop and asks before overwriting.
        /// GetSaveLocation turns a cancel into an empty string.
        /// </summary>
        private class SaveCSDialog
        {
            public SaveCSDialog(Form form)
            {
                _form = form;            
                // With AddExtension and DefaultExt, a name typed without an extension gets one
                // added. ValidateNames and CheckPathExists make the dialog refuse bad names and
                // missing folders before it returns.
                _sfd = new SaveFileDialog
                           {
                               CreatePrompt = false,
                               OverwritePrompt = true,
                               AddExtension = true,
                               CheckPathExists = true,
                               DefaultExt = Strings.CUSTOMER_SERVICE_SAVE_DEFAULTEXT,
                               DereferenceLinks = true,
                               Filter = Strings.CUSTOMER_SERVICE_SAVE_FILTER,
                               InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                               FileName = Path.GetFileName(Strings.DESKTOP_REPORT_DEFAULTNAME),
                               SupportMultiDottedExtensions = true,
                               Title = Strings.CUSTOMER_SERVICE_SAVE_TITLE,
                               ValidateNames = true
                           };
            }

            private SaveFileDialog _sfd;
            private Form _form;

            public string GetSaveLocation()
            {
                //show the dialog
                DialogResult dr = _sfd.ShowDialog(_form);
                // FileName is read before the result is checked, but it is only returned when the
                // dialog was not cancelled.
                string location = _sfd.FileName;

                //process
                if (dr == DialogResult.Cancel)
                {
                    // The empty string is the cancel signal that DoExecute tests with
                    // IsNullOrEmpty.
                    return string.Empty;
                }

                return location;
            }
        }


        /// <summary>
        /// Actually processes the code
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            Form form = _mainform;
            try
            {
                //gather paths
                string pathDataFolder = Paths.GetFolder(Paths.SpecialFolder.QuabenorDesktopRoot);
                // The log folder must exist for the command to go on; the data-root folder checked
                // further down is optional.
                string pathCsFolder = Paths.GetFolder(Paths.SpecialFolder.PenCommLogFiles);
                if (!Directory.Exists(pathCsFolder))
                {
                    Logger.LogCategory(
                        "Cannot get log files folder at '" + Paths.GetFolder(Paths.SpecialFolder.PenCommLogFiles) +
                        "', aborting.", "SAVECSDATA");
                    // Returns true even though nothing was saved.
                    return true;
                }
                //gather files
                string[] filesCs = Directory.GetFiles(Paths.GetFolder(Paths.SpecialFolder.PenCommLogFiles), "*.log");
                // This inner try makes the data-root logs optional. If reading them fails, the
                // files already found in the log folder are still zipped.
                try
                {
                    if (Directory.Exists(pathDataFolder))
                    {
                        // Merges the two sets, log-folder files first. For example, 3 log-folder
                        // files plus 2 data-root files give 5 paths.
                        var list = new List<string>(filesCs);
                        string[] temp = Directory.GetFiles(pathDataFolder, "*.log");
                        list.AddRange(temp);
                        filesCs = list.ToArray();
                    }
                }
                catch (Exception)
                {
                    Logger.LogCategory("!!! Error obtaining Pencomm logs, skipping", "SAVECSDATA");
                }

                //check if there's nothing here
                if (filesCs.Length < 1)
                {
                    Logger.LogCategory("No Log files found, aborting...", "SAVECSDATA");
                    StandardDialog.Show(Strings.CUSTOMER_SERVICE_SEND_NONE, MessageBoxButtons.OK,
                                            form, Strings.CUSTOMER_SERVICE_SEND_NONE_TITLE);
                    return true;
                }

                //pick where to save it
                Logger.LogCategory("found " + filesCs.Length + " log files, asking user where to save",
                    "SAVECSDATA");
                // The main form owns the dialog, so the dialog opens over the application window.
                var dlg = new SaveCSDialog(form);
                string fileToSave = dlg.GetSaveLocation();
                //did the user pick somewhere to save it?
                if (string.IsNullOrEmpty(fileToSave))
                {
                    //nope, aborting
                    return true;
                }

                //do it!
                Logger.LogCategory("zipping customer Service data to '" + fileToSave + "'.", "SAVECSDATA");
                //create the zip file, add each file
                var zipFile = new LSZipFile(fileToSave);
                foreach (string pathLocFile in filesCs)
                {
                    Logger.LogCategory("adding '" + pathLocFile + "' to CS Data.", "SAVECSDATA");
                    // Adds one archive entry per collected path, in the order the paths were
                    // gathered.
                    zipFile.AddFileItem(pathLocFile, string.Empty, true);
                }
                //display a ty dialog
                StandardDialog.Show(Strings.CUSTOMER_SERVICE_SAVE_GOOD, MessageBoxButtons.OK,
                                        form, Strings.CUSTOMER_SERVICE_SEND_NONE_TITLE);
                return true;
            }
            catch (Exception ex)
            {
                // Failures from path lookup, directory listing, the dialog or zipping all end up
                // here. Only the exception message is logged before the error dialog is shown.
                Logger.LogCategory("!!!Problem creating CS data, ex:" + ex.Message, "SAVECSDATA");
                StandardDialog.Show(Strings.CUSTOMER_SERVICE_LOG_ERROR, MessageBoxButtons.OK,
                                        form, Strings.CUSTOMER_SERVICE_SEND_NONE_TITLE);
                return false;
            }
        }

        /// <summary>
        /// The command is always enabled; DoExecute itself handles a missing folder or an empty set
        /// of logs.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
