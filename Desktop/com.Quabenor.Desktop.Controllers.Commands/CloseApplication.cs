/*
 * Runs when the application is shutting down, and has two paths. When it is passed
 * FormClosingEventArgs, it either cancels the close or prepares for exit while the window finishes
 * closing on its own: it stops any playing audio, saves the last-run time, pauses the database and
 * logs the close reason. Any other call closes the main form, switching to the form's UI thread if
 * the caller is on another thread.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    class CloseApplication : WindowsCommand
    {
        public const string CommandName = "CloseApplication";
      
        private readonly MainForm _mainform;

        public CloseApplication(MainForm mainForm, object[] autoStateControls)
            : base(CommandName, autoStateControls)
        {
            _mainform = mainForm;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            if (param.Args is FormClosingEventArgs)
            {
                var formClosingEventArgs = (FormClosingEventArgs) param.Args;

                //If Form window can't close we shouldn't shut down the app
                if (!CanExecute)
                {
                    // Cancel keeps the window open. Returning at once means no audio is stopped,
                    // nothing is saved and the database is not paused.
                    formClosingEventArgs.Cancel = true;
                    return null;
                }

                if (AudioService.Playing)
                    AudioService.StopClip();

                // set last run to now
                var sysdata = SystemTable.GetSystemData();
                sysdata.LastDateTimeRun = DateTime.Now;
                SystemTable.CreateInstance().UpdateItem(sysdata);

                // The database is paused only after the last-run update has been issued. Pausing
                // first could keep that write from going through.
                DatabaseManager.GetInstance().DatabasePaused = true; 

                Logger.LogCategory("User closing application down, Method: " + formClosingEventArgs.CloseReason, "START_CLOSE");

                return null; //We are letting the window close on its own so we need to return
            }

            // Close must run on the thread that owns the form. Invoke blocks the calling thread
            // until the close has run on the UI thread.
            if (_mainform.InvokeRequired)
                _mainform.Invoke(new MethodInvoker(() => _mainform.Close()));
            else
            {
                _mainform.Close();
            }

            return null;
        }


        /// <summary>
        /// The command always reports that it can run, with no conditions checked.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
