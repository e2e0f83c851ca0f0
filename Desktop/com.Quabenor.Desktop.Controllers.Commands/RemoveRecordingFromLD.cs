/*
 * Removes the recordings selected in the recordings view from the desktop store, as a named
 * command. Execution passes the current selection to RemoveRecordings with prompting on, which
 * asks for OK/Cancel, calls AudioDataManager.RemoveRecordings under a wait cursor and posts a
 * success or failure status message.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;

namespace com.Quabenor.Desktop.Controllers.Commands
{
	public class RemoveRecordingFromLD : BaseRecordingsViewSelectionCommand
	{
		public const string CommandName = "RemoveRecordingFromLD";
	
		public RemoveRecordingFromLD(object[] controls, Views.RecordingsForm mainForm): base(CommandName, controls, mainForm, false) {}
		
		
		/// <summary>
		/// The argument is ignored, and true is returned even when the user cancels or the removal
		/// fails.
		/// </summary>
		protected override object DoExecute(WindowsCommandArguments param)
		{
			RemoveRecordings();
			return true;
		}
		
		internal void RemoveRecordings()
		{
            this.RemoveRecordings(this.SelectedRecordingIDs, true);
		}

        /// <summary>
        /// With prompt false the dialog is skipped and OK is assumed.
        /// </summary>
        internal void RemoveRecordings(List<Int64> selectedRecordingIDs, bool prompt)
        {
            List<Int64> recordingIds = selectedRecordingIDs;
            // An empty list returns before any dialog or status message.
            if (recordingIds.Count == 0)
            {
                return;
            }
            bool removeFailed;
            string prompttext =
				String.Format(Resources.Strings.Strings.RECORDING_REMOVE_FROM_DESKTOP_MESSAGE, new object[] { });

			System.Windows.Forms.DialogResult result = prompt ? Views.Dialogs.StandardDialog.Show(prompttext,
                    System.Windows.Forms.MessageBoxButtons.OKCancel, this.RecordingsForm, Resources.Strings.Strings.RECORDING_REMOVE_FROM_DESKTOP_TITLE)
                : System.Windows.Forms.DialogResult.OK;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    this.RecordingsForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    // A false result marks failure; if the call throws, the finally block still
                    // restores the cursor but no status message is posted.
                    removeFailed = !AudioDataManager.RemoveRecordings(selectedRecordingIDs);
                }
                finally
                {
                    this.RecordingsForm.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                // Returning here is required, since removeFailed stays unassigned on Cancel.
                return;
            }
            if (removeFailed)
            {
                Views.MainForm.StatusController.StatusMessageService.AddMessage("RemoveRecordingFromPen", Resources.Strings.Strings.RECORDING_REMOVE_FROM_DESKTOP_FAILURE);
            }
            else
            {
                Views.MainForm.StatusController.StatusMessageService.AddMessage("RemoveRecordingFromPen", Resources.Strings.Strings.RECORDING_REMOVE_FROM_DESKTOP_SUCCESS);
            }
        }
    }
}
