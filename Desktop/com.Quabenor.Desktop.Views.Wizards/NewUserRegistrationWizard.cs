using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views.Wizards
{
    /// <summary>
    /// Asks whether to register a smartpen now (Finish), or to be reminded later.
    /// </summary>
    internal class NewUserRegistrationWizard : BaseWizard
    {
        private NewUserRegistrationWizard(string penName)
            : base(new BaseDialogPanel[] { new MessagePanel(string.Format("Do you want to register your smartpen {0} now?", penName), ContentAlignment.MiddleCenter) },
                   null, null, CancelButtonTextType.RemindMeLater)
        {
            Text = Strings.APPMGR_COLUMN_TRANSFER_REGISTER;
        }

        public static DialogResult Show(Form parentWindow, string email, string penSN)
        {
            using (NewUserRegistrationWizard wizard = new NewUserRegistrationWizard(PenTable.GetPenBySerialNumber(penSN).Name))
            {
                wizard.Show(parentWindow);
                return wizard.DlgResult;
            }
        }
    }
}
