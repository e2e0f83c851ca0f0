/*
 * Plays the audio of the first recording selected in the recordings view. The selected ID is
 * looked up in the recordings table, and the row found is handed to the audio service.
 */
using System.Collections.Generic;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class PlaySession : BaseRecordingsViewSelectionCommand
    {
        #region Static Members

        // Commands
        public const string CommandName = "PlaySession";

        // Constructor
        public PlaySession(object[] controls, RecordingsForm mainForm)
            : base(CommandName, controls, mainForm, true)
        {
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            PlaySelectedSession();

            return true;
        }

        private void PlaySelectedSession()
        {
            List<long> idList = SelectedRecordingIDs;

            // Only the first selected ID is used. An empty selection or a missing row plays
            // nothing, and DoExecute still returns true.
            if (idList.Count > 0)
            {
                RecordingsModel recording = RecordingsTable.CreateInstance().GetRow(idList[0]);

                if (recording != null)
                {
                    AudioService.PlayClip(recording);
                }
            } 
        }
        #endregion
    }
}
