/*
 * Shows a dialog where the user checks one or more virtual notebooks and can add new ones, then
 * returns which button was pressed and the IDs that were checked. The static Show method builds
 * the dialog, puts a NotebookSelectionPanel in its content area and links that panel's selection
 * event to the OK button. The button handlers record the pressed button and the selected IDs on
 * the dialog. Show then reads both values into a SelectVirtualNotebookDialogResult. The Create
 * button saves a new virtual notebook row through NotebookTable.
 */
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
using com.Quabenor.Desktop.Views.InputValidators;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// A dialog that lets the user select one or more virtual notebooks, or create a new one.
    /// </summary>
    public class SelectVirtualNotebookDialog : BaseDialog
    {
        #region [ Public Static Members ]

        /// <summary>
        /// Carries the outcome back to the caller: the button that was pressed and the checked
        /// notebook IDs, which are null unless OK was pressed with at least one item checked.
        /// </summary>
        public class SelectVirtualNotebookDialogResult
        {
            public SelectVirtualNotebookDialogButtons DialogResult { get; private set; }
            public long[] SelectedNotebookIDs { get; set; }

            public SelectVirtualNotebookDialogResult(SelectVirtualNotebookDialogButtons dialogResult, long[] selectedNotebookIDs)
            {
                SelectedNotebookIDs = selectedNotebookIDs;
                DialogResult = dialogResult;
            }
        }
        #endregion [ Public Static Members ]

        #region [ Enums ]

        /// <summary>
        /// The values are single bits, OK = 1 and Cancel = 2. A dialog closed by neither handler
        /// keeps the default value 0, which matches neither flag.
        /// </summary>
        [Flags()]
        public enum SelectVirtualNotebookDialogButtons
        {
            OK = 0x0001,
            Cancel = 0x0002
        }

        #endregion [ Enums ]

        #region [ Public Properties ]
        /// <summary>
        /// Set only by the OK and Cancel click handlers. If the dialog is closed through btnClose,
        /// the property stays at 0.
        /// </summary>
        public SelectVirtualNotebookDialogButtons SelectedButton { get; protected set; }
        #endregion [ public Properties ]

        #region [ Private Members ]

        private NotebookSelectionPanel _selectionPanel;

        //Custom validators
        private VirtualNotebookNameValidator vnValidator = null;
        /// <summary>
        /// Filled by btnOK_Click in the order of the checked items. It is set to null for Cancel
        /// and for OK with nothing checked.
        /// </summary>
        public long[] SelectedNotebookIDs { get; private set; }
        #endregion [ private members ]

        #region [ Constructor ]

        //turn off the default constructor
        private SelectVirtualNotebookDialog()
        {
            InitializeComponent();
        }

        #endregion [ Constructor ]

        #region [ Static convenience method Show ]

        /// <summary>
        /// The buttons argument is not passed on. Text is always centred (MiddleCenter).
        /// </summary>
        public static SelectVirtualNotebookDialogResult Show(String message, SelectVirtualNotebookDialogButtons buttons, Form parentWindow, long openNotebookID)
        {
            return Show(message, parentWindow, ContentAlignment.MiddleCenter, openNotebookID);
        }

        //here is the real Show method
        private static SelectVirtualNotebookDialogResult Show(String message, Form parentWindow, ContentAlignment textAlignment, long openNotebookID)
        {
            SelectVirtualNotebookDialog dialog = new SelectVirtualNotebookDialog();

            dialog._selectionPanel = new NotebookSelectionPanel(message, textAlignment, null, NotebookModel.NotebookState.Custom, true, null, null, null)
            {
                Parent = dialog.pnlContent,
                Dock = DockStyle.Fill
            };

            // Keeps btnOK enabled only while at least one notebook is checked.
            dialog._selectionPanel.NotebookSelectionChanged += dialog.pnl_NotebookSelectionChanged;

            dialog._selectionPanel.Focus();
            dialog._selectionPanel.ShowNotebookSelectionPanel = false;
            dialog._selectionPanel.OpenNotebookID = openNotebookID;

            dialog.Show(parentWindow);

            // Copies the values that the button handlers stored on the dialog.
            SelectVirtualNotebookDialogResult result = new SelectVirtualNotebookDialogResult(dialog.SelectedButton, dialog.SelectedNotebookIDs);            

            return result;
        }

        private void pnl_NotebookSelectionChanged(ListView.CheckedListViewItemCollection checkedItems)
        {
            // A null collection or a count of 0 both disable OK.
            btnOK.Enabled = checkedItems != null && checkedItems.Count > 0;
        }

        #endregion [ Static convenience method Show ]

        #region [ Private Event Handlers ]

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectedButton = SelectVirtualNotebookDialogButtons.OK;
            if (_selectionPanel.notebookSelectionList.CheckedItems.Count > 0)
            {
                SelectedNotebookIDs = new long[_selectionPanel.notebookSelectionList.CheckedItems.Count];
                int index = 0;
                foreach (ListViewItem item in _selectionPanel.notebookSelectionList.CheckedItems)
                {
                    // Each item's Tag must hold a boxed long, or this cast throws
                    // InvalidCastException.
                    SelectedNotebookIDs[index] = (long)item.Tag;
                    index++;
                }
            }
            else
            {
                SelectedNotebookIDs = null;
            }

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SelectedButton = SelectVirtualNotebookDialogButtons.Cancel;
            SelectedNotebookIDs = null;
            Close();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            String defaultName = NotebookTable.CreateInstance().GetNewVirtualNotebookName();
            // Passes the dialog's _lockHandle and a proposed name taken from NotebookTable. The
            // user's text is used only if the name dialog returns OK.
            InputBox.InputBoxDialogResult result = VirtualNotebookNameDialog.Show(this, this._lockHandle, defaultName);

            if (result.DialogResult == DialogResult.OK)
            {
                // Builds a Custom-state notebook with a fresh GUID and zero active pages, then
                // stores it with UpdateItem.
                NotebookModel newVirtualNotebook = NotebookTable.CreateInstance().CreateRow();
                newVirtualNotebook.Name = result.Text;
                newVirtualNotebook.State = NotebookModel.NotebookState.Custom;
                newVirtualNotebook.GUID = Guid.NewGuid().ToString();
                newVirtualNotebook.ActivePages = 0;

                NotebookTable.CreateInstance().UpdateItem(newVirtualNotebook);
            }
        }
        #endregion [ private event handlers ]

        #region [ Windows Designer Generated Code ]

        private VistaGlowButton btnCancel;
        private VistaGlowButton btnCreate;
        private Panel pnlContent;
        private Panel panel1;
        private VistaGlowButton btnOK;

        /// <summary>
        /// Cancel and OK go in the inherited pnlDialogButtons and Create goes in panel1. Enter
        /// triggers btnOK and Escape triggers btnClose. The SetChildIndex calls set the z-order,
        /// which decides how the docked panels share space.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectVirtualNotebookDialog));
            this.btnCancel = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnOK = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnCreate = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlDialogButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
            resources.ApplyResources(this.btnClose, "btnClose");
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.Controls.Add(this.btnCancel);
            this.pnlDialogButtons.Controls.Add(this.btnOK);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnCancel.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnCancel.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.CornerRadius = 0;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.TopLeft;
            this.btnCancel.HasBorder = true;
            this.btnCancel.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.TextOffset = new System.Drawing.Point(0, 0);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnOK.BackColor = System.Drawing.Color.White;
            this.btnOK.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnOK.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnOK.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnOK.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.CornerRadius = 0;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnOK.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.TopLeft;
            this.btnOK.HasBorder = true;
            this.btnOK.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnOK.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.HoverGlassEffect.DrawNormalGlass = true;
            this.btnOK.HoverGlassEffect.DrawSquareGlass = false;
            this.btnOK.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnOK.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalGlassEffect.DrawNormalGlass = true;
            this.btnOK.NormalGlassEffect.DrawSquareGlass = false;
            this.btnOK.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnOK.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.PressedGlassEffect.DrawNormalGlass = true;
            this.btnOK.PressedGlassEffect.DrawSquareGlass = false;
            this.btnOK.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnOK.TextOffset = new System.Drawing.Point(0, 0);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnCreate.BackColor = System.Drawing.Color.White;
            this.btnCreate.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnCreate.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnCreate.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnCreate.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCreate.CornerRadius = 0;
            this.btnCreate.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCreate.ForeColor = System.Drawing.Color.Black;
            this.btnCreate.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnCreate.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.TopLeft;
            this.btnCreate.HasBorder = true;
            this.btnCreate.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnCreate.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCreate.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCreate.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCreate.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCreate.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCreate.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCreate.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCreate.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCreate.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCreate.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCreate.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCreate.TextOffset = new System.Drawing.Point(0, 0);
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlContent, "pnlContent");
            this.pnlContent.Name = "pnlContent";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnCreate);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // SelectVirtualNotebookDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = this.btnClose;
            this.ControlBox = true;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "SelectVirtualNotebookDialog";
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.pnlContent, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion [ windows designer generated code ]
    }
}
