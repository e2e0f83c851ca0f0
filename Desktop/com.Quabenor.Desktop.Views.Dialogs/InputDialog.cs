using System;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;
using com.Quabenor.Common.Debugging;

using InputBox = com.Quabenor.Desktop.Views.Dialogs.InputBox;
using com.Quabenor.Desktop.Utilities.Windows;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Class contains all input dialogs created for quabenor desktop application
    /// </summary>
    public class PenNameDialog
    {
        /// <summary>
        /// Method shows input dialog for when pen name changes on pen or desktop
        /// </summary>
        /// <param name="parentWindow">If not null, this form is set as the owner form of the input box</param>
        /// <param name="penName">pen name</param>
        /// <param name="bShowCancel">If true, show cancel option on input box</param>
        public static InputBox.InputBoxDialogResult Show ( Form parentWindow, String penSN, String penName, bool bShowCancel)
        {
            return PenNameDialog.Show (parentWindow, penSN, null, penName, bShowCancel);
        }

        private static InputBox.InputBoxDialogResult Show ( Form parentWindow, String penSN, DialogManager.LockHandle lockHandle, String penName, bool bShowCancel )
        {
            PenTable penTable = PenTable.CreateInstance ( );
            String newname = String.IsNullOrEmpty ( penName ) ? penTable.GetNewPenName ( ) : penName;
            return CloseOnPenUndockInputBox.Show ( penSN, Strings.INPUT_PEN_NAME_DESC, Strings.INPUT_PEN_NAME_LABEL, bShowCancel, parentWindow, new PenNameValidator ( ), newname, lockHandle, Strings.INPUT_PEN_NAME_TITLE);
        }

    }

    /// <summary>
    /// Method pops up input dialog for when activating new pen when pens previous virtual notebook
    /// was deleted
    /// </summary>
    public class VirtualNotebookNameDialog
    {
        /// <summary>
        /// Virtual Notebook Name dialog
        /// </summary>
        /// <param name="parentWindow">Owner window for dialog</param>
        /// <param name="notebookName">Notebook name</param>
        public static InputBox.InputBoxDialogResult Show ( Form parentWindow, String notebookName)
        {
            return VirtualNotebookNameDialog.Show (parentWindow, null, notebookName);
        }

        /// <summary>
        /// Method to spawn dialog for new virtual notebook creation and naming
        /// </summary>
        /// <param name="parentWindow">Owner window for dialog</param>
        public static InputBox.InputBoxDialogResult Show(Form parentWindow)
        {
            return VirtualNotebookNameDialog.Show(parentWindow, null, null);
        }

        public static InputBox.InputBoxDialogResult Show ( Form parentWindow, DialogManager.LockHandle lockHandle, String notebookName )
        {
            NotebookTable notebookTable = NotebookTable.CreateInstance ( );
            String newNotebookName;

            // If notebook name is empty get new notebook name
            if (String.IsNullOrEmpty (notebookName))
            {
                newNotebookName = notebookTable.GetNewVirtualNotebookName ( );
            }
            else
                newNotebookName = notebookName;

            // Create input dialog and show.
            if ( null == lockHandle )
                return InputBox.Show ( Strings.INPUT_VIRTUAL_NAME_DESC, Strings.INPUT_VIRTUAL_NAME_LABEL, true, parentWindow, new VirtualNotebookNameValidator ( ), newNotebookName, Strings.INPUT_VIRTUAL_NAME_TITLE );
            else
                return InputBox.Show (Strings.INPUT_VIRTUAL_NAME_DESC, Strings.INPUT_VIRTUAL_NAME_LABEL, true, parentWindow, new VirtualNotebookNameValidator ( ), newNotebookName, lockHandle, Strings.INPUT_VIRTUAL_NAME_TITLE);
        }

    }
}
