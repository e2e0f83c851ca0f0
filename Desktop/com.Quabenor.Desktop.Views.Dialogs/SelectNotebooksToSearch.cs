/*
 * A dialog for setting up a notebook search: the user ticks notebooks in a NotebookSelectionPanel,
 * types the search text and sets the whole-word and linked-pages options. The static Show builds
 * the dialog, docks the panel inside pnlContent, fills the controls from the arguments and the
 * saved search settings, and shows the dialog. It then packs the control state into a
 * SelectNotebooksToSearchResult. The OK button is enabled only while at least one notebook is
 * ticked and the search text is not empty.
 */
namespace com.Quabenor.Desktop.Views.Dialogs
{
   using System;
   using System.Windows.Forms;
   using com.Quabenor.Common.Debugging;
   using com.Quabenor.Desktop.Database.Models;
   using com.Quabenor.Desktop.Utilities;
   using com.Quabenor.Desktop.Views.Dialogs;
   using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
   using System.Drawing;
   using com.Quabenor.Desktop.DesktopSettings;
   using System.Security;

public class SelectNotebooksToSearch : com.Quabenor.Desktop.CustomControls.Dialogs.BaseDialog
   {
      #region fields
      /// <summary>
      /// Created in Show rather than in InitializeComponent, so it is null until Show assigns it;
      /// the TextChanged handler reads it.
      /// </summary>
      private NotebookSelectionPanel _selectionPanel;
      private com.Quabenor.Common.Controls.UI.VistaGlowButton btnCancel;
      private Panel pnlSearchItems;
      public CheckBox chkMatchWholeWord;
      private TextBox txtSearchText;
      private Label label1;
      private Label lblMessage;
      private Panel pnlContent;
      public CheckBox cbVirtualPages;
      private com.Quabenor.Common.Controls.UI.VistaGlowButton btnOK;
      public long[] SelectedNotebookIDs { get; private set; }

      #endregion

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectNotebooksToSearch));
         this.btnCancel = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
         this.btnOK = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
         this.pnlSearchItems = new System.Windows.Forms.Panel();
         this.cbVirtualPages = new System.Windows.Forms.CheckBox();
         this.chkMatchWholeWord = new System.Windows.Forms.CheckBox();
         this.txtSearchText = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this.lblMessage = new System.Windows.Forms.Label();
         this.pnlContent = new System.Windows.Forms.Panel();
         this.pnlDialogButtons.SuspendLayout();
         this.pnlSearchItems.SuspendLayout();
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
         this.btnCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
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
         this.btnOK.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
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
         // pnlSearchItems
         // 
         resources.ApplyResources(this.pnlSearchItems, "pnlSearchItems");
         this.pnlSearchItems.BackColor = System.Drawing.Color.Transparent;
         this.pnlSearchItems.Controls.Add(this.cbVirtualPages);
         this.pnlSearchItems.Controls.Add(this.chkMatchWholeWord);
         this.pnlSearchItems.Controls.Add(this.txtSearchText);
         this.pnlSearchItems.Controls.Add(this.label1);
         this.pnlSearchItems.Name = "pnlSearchItems";
         // 
         // cbVirtualPages
         // 
         resources.ApplyResources(this.cbVirtualPages, "cbVirtualPages");
         this.cbVirtualPages.Checked = true;
         this.cbVirtualPages.CheckState = System.Windows.Forms.CheckState.Checked;
         this.cbVirtualPages.Name = "cbVirtualPages";
         this.cbVirtualPages.UseVisualStyleBackColor = true;
         // 
         // chkMatchWholeWord
         // 
         resources.ApplyResources(this.chkMatchWholeWord, "chkMatchWholeWord");
         this.chkMatchWholeWord.Name = "chkMatchWholeWord";
         this.chkMatchWholeWord.UseVisualStyleBackColor = true;
         // 
         // txtSearchText
         // 
         resources.ApplyResources(this.txtSearchText, "txtSearchText");
         this.txtSearchText.Name = "txtSearchText";
         this.txtSearchText.TextChanged += new System.EventHandler(this.txtSearchText_TextChanged);
         this.txtSearchText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchText_KeyDown);
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // lblMessage
         // 
         this.lblMessage.AutoEllipsis = true;
         this.lblMessage.BackColor = System.Drawing.Color.Transparent;
         resources.ApplyResources(this.lblMessage, "lblMessage");
         this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(49)))), ((int)(((byte)(61)))));
         this.lblMessage.Name = "lblMessage";
         // 
         // pnlContent
         // 
         resources.ApplyResources(this.pnlContent, "pnlContent");
         this.pnlContent.BackColor = System.Drawing.Color.Transparent;
         this.pnlContent.Name = "pnlContent";
         // 
         // Form
         // 
         this.AcceptButton = this.btnOK; 
         resources.ApplyResources(this, "$this");
         this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
         this.CancelButton = this.btnClose;
         this.ControlBox = true;
         this.Controls.Add(this.pnlContent);
         this.Controls.Add(this.pnlSearchItems);
         this.Controls.Add(this.lblMessage);
         this.MinimizeBox = false;
         this.Name = "SelectNotebooksToSearch";
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectNotebooksToSearch_KeyDown);
         this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
         this.Controls.SetChildIndex(this.lblMessage, 0);
         this.Controls.SetChildIndex(this.pnlSearchItems, 0);
         this.Controls.SetChildIndex(this.pnlContent, 0);
         this.pnlDialogButtons.ResumeLayout(false);
         this.pnlSearchItems.ResumeLayout(false);
         this.pnlSearchItems.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
         
      /// <summary>
      /// Show sets this to Cancel first, so any way of closing other than the OK handler reports
      /// Cancel.
      /// </summary>
      public SelectNotebooksToSearchButtons SelectedButton { get; protected set; }

      [Flags]
      public enum SelectNotebooksToSearchButtons
      {
         OK = 1,
         Cancel = 2
      }

      /// <summary>
      /// Plain carrier for what the dialog collected; only DialogResult is fixed at construction.
      /// </summary>
      public class SelectNotebooksToSearchResult
      {
         public SelectNotebooksToSearchButtons DialogResult { get; private set; }
         public string NotebookScope { get; set; }
         public string SearchText { get; set; }
         public bool MatchWholeWord { get; set;}
         public long [] SelectedNotebookIDs { get; set; }
         public bool IncludeLinkedPages { get; set; }

         public SelectNotebooksToSearchResult(SelectNotebooksToSearchButtons dialogResult, string searchText, bool matchWholeWord, long[] selectedNotebookIDs, string notebookScope, bool includeLinkedPages)
         {
            DialogResult = dialogResult;
            SearchText = searchText;
            MatchWholeWord = matchWholeWord;
            SelectedNotebookIDs = selectedNotebookIDs;
            NotebookScope = notebookScope;
            IncludeLinkedPages = includeLinkedPages;
         }
      }

      #region constructors

      /// <summary>
      /// Private, so the static Show is the only way to build the dialog.
      /// </summary>
      private SelectNotebooksToSearch()
      {
         InitializeComponent();
      }

      #endregion

      #region public methods

      /// <summary>
      /// Forwards to the private overload, which centres the panel message with MiddleCenter.
      /// </summary>
      public static SelectNotebooksToSearchResult Show(string message, SelectNotebooksToSearchButtons buttons, System.Windows.Forms.Form parentWindow, long? openNotebookID, string searchText, long penID, long[] selectedNotebookIDs, string scope)
      {
         return Show(message, parentWindow, System.Drawing.ContentAlignment.MiddleCenter, openNotebookID, searchText, penID, selectedNotebookIDs, scope);
      }

      #endregion

      #region private methods

      /// <summary>
      /// Builds an array sized to the checked count and copies each item's Tag in order, so each
      /// Tag must hold a boxed long. For example, checked items tagged 4 and 9 give [4, 9], and no
      /// checked items give an empty array.
      /// </summary>
      private static long[] PopulateSelectedNotebookList(ListView.CheckedListViewItemCollection list)
      {

         var ids = new long[list.Count];

         var index = 0;
         foreach (ListViewItem item in list)
         {
            ids[index] = (long)item.Tag;

            index++;
         }


         return ids;
     }

      private static SelectNotebooksToSearchResult Show(string message, Form parentWindow, ContentAlignment textAlignment, long? openNotebookID, 
         string searchText, long penID, long[] selectedNotebookIDs, string scope)
      {
         SelectNotebooksToSearch dialog = new SelectNotebooksToSearch();
         // The panel is assigned before txtSearchText.Text is set, because that assignment raises
         // TextChanged and its handler reads _selectionPanel.
         dialog._selectionPanel = new NotebookSelectionPanel(message, textAlignment, penID, default(NotebookModel.NotebookState?), false, selectedNotebookIDs, scope, openNotebookID)
                                                         {
                                                            Parent = dialog.pnlContent,
                                                            Dock = DockStyle.Fill
                                                         };

         dialog.lblMessage.Text = message;
         dialog.txtSearchText.Text = searchText;
         dialog._selectionPanel.NotebookSelectionChanged +=
            dialog.pnl_NotebookSelectionChanged;
         dialog._selectionPanel.Focus();
         dialog._selectionPanel.ShowNotebookSelectionPanel = true;
         dialog.SelectedButton = SelectNotebooksToSearchButtons.Cancel;
         // Both check boxes start from the user's saved search settings, overriding the designer
         // defaults.
         dialog.chkMatchWholeWord.Checked =  Quabenor.Desktop.DesktopSettings.UserSettings.Instance.SearchSettings.WholeWordSearch;
         dialog.cbVirtualPages.Checked = Quabenor.Desktop.DesktopSettings.UserSettings.Instance.SearchSettings.IncludeLinkedPages;
         dialog.Show(parentWindow);
         // Whatever the closing button, the result is read from the controls as they stand after
         // Show returns.
         var notebookIDs = PopulateSelectedNotebookList(dialog._selectionPanel.notebookSelectionList.CheckedItems);
         // The scope becomes "OPEN" if the open-notebook option is checked, else "SELECTED" if the
         // selected-notebook option is checked, otherwise "ALL".
         var scopeResult = dialog._selectionPanel.rbOpenNotebook.Checked ? "OPEN" : (dialog._selectionPanel.rbSelectedNotebook.Checked ? "SELECTED" : "ALL");

         SelectNotebooksToSearchResult dialogResult = new SelectNotebooksToSearchResult(dialog.SelectedButton, dialog.txtSearchText.Text, dialog.chkMatchWholeWord.Checked, notebookIDs, scopeResult, dialog.cbVirtualPages.Checked);

         return dialogResult;
      }


      void pnl_NotebookSelectionChanged(ListView.CheckedListViewItemCollection checkedItems)
      {
         // Applies the same rule as txtSearchText_TextChanged, but uses the collection passed in
         // by the panel's event.
         btnOK.Enabled = checkedItems != null && checkedItems.Count > 0 && txtSearchText.Text.Length > 0;
      }

      #endregion

      private void btnOK_Click(object sender, EventArgs e)
      {
         // Trimming here means the text in the result has no leading or trailing spaces.
         txtSearchText.Text = txtSearchText.Text.Trim();

         SelectedButton = SelectNotebooksToSearchButtons.OK;

         Close();
      }

      private void btnCancel_Click(object sender, EventArgs e)
      {
         SelectedButton = SelectNotebooksToSearchButtons.Cancel;

         Close();
      }

      private void txtSearchText_TextChanged(object sender, EventArgs e)
      {
         // Re-checks the OK rule whenever the text changes, so clearing the box disables OK.
         btnOK.Enabled = _selectionPanel.notebookSelectionList.CheckedItems != null && _selectionPanel.notebookSelectionList.CheckedItems.Count > 0 && txtSearchText.Text.Length > 0;
      }

      private void txtSearchText_KeyDown(object sender, KeyEventArgs e)
      {
         // Enter calls the OK handler directly rather than going through the button's Click.
         if (e.KeyCode == Keys.Return)
         {
            btnOK_Click(sender, new EventArgs());
         }
      }

      
      /// <summary>
      /// Form-level Enter handling; it takes the same path as the handler on the text box.
      /// </summary>
      private void SelectNotebooksToSearch_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Return)
         {
            btnOK_Click(sender, new EventArgs());
         }
      }
   }
}
