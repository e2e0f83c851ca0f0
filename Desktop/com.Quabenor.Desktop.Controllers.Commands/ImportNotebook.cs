/*
 * Lets the user pick one or more notebook files in a dialog and loads each one into the database
 * on a background thread. The command disables itself while the dialog is open and while the
 * import runs. It is re-enabled once the import loop finishes, or straight away if the dialog is
 * cancelled or returns no files. A failure loading one file is logged and the loop moves on to the
 * next, so one bad file does not stop the rest.
 */
using System;


using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Database.Tables;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Threads;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    #region Documentation commandName:ImportNotebook
    /// <summary commandName="ImportNotebook">
    /// Description: 
    /// If a notebook file is found on your system, you can use this command to import 
    /// the notebook into your database.
    /// </summary>
    #endregion
    class ImportNotebook : WindowsCommand
    {
        public const string CommandName = "ImportNotebook";

        private MainForm _mainForm;


        public ImportNotebook(object[] controls, MainForm mainForm)
            : base(CommandName, controls)
        {
            _mainForm = mainForm;

            this.CanExecute = true;
        }

        /// <summary>
        /// Always returns null as soon as the work is queued, so callers cannot tell from the
        /// return value whether the import has finished or succeeded.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Disabling first keeps a second invocation from opening another dialog while this
            // one, or the import it queues, is still in progress.
            this.CanExecute = false;


            OpenFileDialog_Notebooks.OpenFileDialogResult result =
                OpenFileDialog_Notebooks.ShowDialog();

            if (result.DialogResult == System.Windows.Forms.DialogResult.OK && result.FileNames.Length > 0)
            {
                // The import runs on a pool thread, so the UI thread returns right away; the
                // delegate captures result and reads its FileNames after DoExecute has already
                // returned.
                CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate (object state)
                {
                    try
                    {
                        foreach (string notebookFileName in result.FileNames)
                        {
                            // The try is per file: if the second of three files throws, it is
                            // logged and the first and third still load.
                            try
                            {
                                // Load the notebook(s)
                                FileSystemDataServices.TransferFromFileSystem(notebookFileName);
                            }
                            catch (Exception e)
                            {
                                Logger.LogError(e);
                                Logger.LogCategory("!!! There was a problem loading a notebook from the filesystem. Ignoring.", CommandName);
                            }
                        }
                    }

                    finally
                    {
                        // Re-enabling in finally means the command becomes available again once
                        // the loop ends, however it ends.
                        this.CanExecute = true;
                    }
                });
            }
            else
            {
                // Cancel, or OK with no files selected, never queues work, so nothing else would
                // re-enable the command; it has to be done here.
                this.CanExecute = true;
            }

            return null;
        }


        /// <summary>
        /// Always true; availability during an import is controlled only by the direct CanExecute
        /// assignments in DoExecute.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
