/*
 * Keeps a command's enabled state in step with the recordings selected on the Recordings form.
 * Both constructors go through InitializeCommand, which stores the single-item flag and subscribes
 * to the form's SelectedRecordingsChanged event when a form is given. Each time the event fires,
 * the handler stores the received ID list and sets CanExecute from CalculateCanExecute. Subclasses
 * read the stored IDs directly or through GetUploadRecordingIDs.
 */
using System.Collections.Generic;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// A command that hooks to the Recordings form and only enables when a source selection exists
    /// </summary>
    public abstract class BaseRecordingsViewSelectionCommand : WindowsCommand
    {
        bool _onlyAllowExecuteOnSingleItemSelection;

        protected RecordingsForm RecordingsForm;
        protected List<long> SelectedRecordingIDs;

        /// <summary>
        /// Returns the same list reference last received from the selection event, not a copy;
        /// subclasses may override it to supply a different set of IDs.
        /// </summary>
        protected virtual List<long> GetUploadRecordingIDs()
        {
            return SelectedRecordingIDs;
        }

        void InitializeCommand(RecordingsForm recordingsForm, bool onlyAllowExecuteOnSingleItemSelection)
        {
            _onlyAllowExecuteOnSingleItemSelection = onlyAllowExecuteOnSingleItemSelection;

            RecordingsForm = recordingsForm;
            // With a null form no handler is attached, so SelectedRecordingIDs stays null and
            // CalculateCanExecute returns false unless a subclass fills the list.
            if (RecordingsForm != null)
                RecordingsForm.SelectedRecordingsChanged += RecordingsFormSelectedRecordingsChanged;
        }

        protected BaseRecordingsViewSelectionCommand(string commandName, object[] autoStateChangeControls, WindowsCommand.CommandExecutionType executionType, 
            RecordingsForm recordingsForm, bool onlyAllowExecuteOnSingleItemSelection)
            : base(commandName, autoStateChangeControls, executionType)
        {
            InitializeCommand(recordingsForm, onlyAllowExecuteOnSingleItemSelection);
        }

        protected BaseRecordingsViewSelectionCommand(string commandName, object[] autoStateChangeControls, RecordingsForm recordingsForm, 
            bool onlyAllowExecuteOnSingleItemSelection)
            : base(commandName, autoStateChangeControls)
        {
            InitializeCommand(recordingsForm, onlyAllowExecuteOnSingleItemSelection);
        }

        void RecordingsFormSelectedRecordingsChanged(List<long> selectedSessionIDs)
        {
            SelectedRecordingIDs = selectedSessionIDs;

            CanExecute = CalculateCanExecute();
        }

        public override bool CalculateCanExecute()
        {
            if (SelectedRecordingIDs == null || SelectedRecordingIDs.Count == 0)
                return false;

            // Example: with the flag set, a selection of 2 IDs gives false and a selection of 1 ID
            // gives true; with the flag clear, any non-empty selection gives true.
            if (_onlyAllowExecuteOnSingleItemSelection && SelectedRecordingIDs.Count != 1)
                return false;

            return true;
        }

    }
}
