/*
 * Shows a dialog listing downloadable items as check boxes and returns OK or Cancel. The
 * constructor sets the localized text and wires the handlers. Each check change enables OK when
 * any item is checked and disables it when none are. Callers add items with AddItem before showing
 * the dialog, then read the data of the checked items after OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;
using com.Quabenor.Common.Debugging;

using InputBox = com.Quabenor.Desktop.Views.Dialogs.InputBox;
using System.Drawing;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Utilities.Windows;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Resources.Art;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public partial class DownloadsAvailableDialog : BaseDialog
    {
        private List<CheckBox> _checkBoxList = new List<CheckBox> ();

        public DownloadsAvailableDialog()
        {
            InitializeComponent();
            Text = Strings.DOWNLOADS_AVAILABLE_DIALOG_TITLE;
            Icon = Art.DesktopIcon;
            ShowIcon = true;
            label1.Text = Strings.DOWNLOADS_AVAILABLE_DIALOG_MESSAGE;
            buttonOK.ButtonText = Strings.DOWNLOADS_AVAILABLE_DIALOG_DOWNLOADBUTTON;
            buttonCancel.ButtonText = Strings.DOWNLOADS_AVAILABLE_DIALOG_CANCELBUTTON;
            // The list box reports every check change here, so OK can follow whether anything is
            // selected.
            transparentCheckedListBox1.CheckChanged += new EventHandler<TransparentCheckedListBox.CheckChangedEventArgs> (transparentCheckedListBox1_CheckChanged);
            buttonOK.Click += new EventHandler (buttonOK_Click);
            buttonCancel.Click += new EventHandler (buttonCancel_Click);
        }

        void transparentCheckedListBox1_CheckChanged (object sender, TransparentCheckedListBox.CheckChangedEventArgs e)
        {
            buttonOK.Enabled = !e.NoItemsChecked;
        }

        public void AddItem (string name, object itemData)
        {
            transparentCheckedListBox1.AddItem (name, itemData);
        }

        /// <summary>
        /// Returns the itemData objects passed to AddItem, not the display names, for the items
        /// still checked.
        /// </summary>
        public List<object> GetCheckedItems ()
        {
            return transparentCheckedListBox1.GetCheckedItemData ();
        }

        /// <summary>
        /// Setting DialogResult closes a dialog shown with ShowDialog and hands this result back to
        /// the caller.
        /// </summary>
        void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        
    }
}
