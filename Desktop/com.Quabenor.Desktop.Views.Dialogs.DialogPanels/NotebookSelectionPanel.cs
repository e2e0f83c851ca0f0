/*
 * Shows a checkable list of notebooks for choosing a search scope, with three radio buttons: all
 * notebooks, a preset selection, or the open notebook. The constructor loads notebooks by state or
 * for a pen and builds one item per notebook, with the ID in its Tag. It then applies the scope
 * string to pick a radio button. The radio handlers and the context menu rewrite the check marks,
 * and check changes reach subscribers through NotebookSelectionChanged. A table-update
 * subscription adds newly created notebooks to the list as checked items.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
    internal class NotebookSelectionPanel : BaseDialogPanel
    {
        private long? _openNotebookID;
        private Label lblMessage;
        private ImageList NotebookLibraryThumbs;
        private Panel panel1;

        private readonly string _message;
        private readonly ContentAlignment _textAlignment;
        public CollapsibleListView notebookSelectionList;
        private Panel pnlSelectionButtons;
        internal RadioButton rbAllNotebooks;
        internal RadioButton rbSelectedNotebook;
        internal RadioButton rbOpenNotebook;
        private ColumnHeader columnHeader1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem unselectAllToolStripMenuItem;
        private long[] _notebooksForSelection;

        public long? OpenNotebookID
        {
            get { return _openNotebookID; }
            // A null value disables rbOpenNotebook, so the open-notebook scope cannot be chosen
            // when no notebook is open.
            set
            {
                _openNotebookID = value;
                rbOpenNotebook.Enabled = value != null;
            }
        }

        private bool _notebookSelectionVisible = true;
        public bool ShowNotebookSelectionPanel
        {
            get { return pnlSelectionButtons.Visible; }
            set
            {
                // Hiding moves the list up by the button panel's height and stretches it by the
                // same amount. For example, a 30-pixel panel gives the list 30 more pixels.
                if (_notebookSelectionVisible != value)
                {
                    _notebookSelectionVisible = value;
                    pnlSelectionButtons.Visible = value;
                    if (!value)
                    {
                        notebookSelectionList.Top -= pnlSelectionButtons.Height;
                        notebookSelectionList.Height += pnlSelectionButtons.Height;
                    }
                    else
                    {
                        notebookSelectionList.Top += pnlSelectionButtons.Height;
                        lblMessage.Height -= pnlSelectionButtons.Height;
                    }
                }
            }
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (NotebookSelectionPanel));
            this.NotebookLibraryThumbs = new System.Windows.Forms.ImageList(this.components);
            this.lblMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.notebookSelectionList = new com.Quabenor.Common.Controls.UI.CollapsibleListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlSelectionButtons = new System.Windows.Forms.Panel();
            this.rbAllNotebooks = new System.Windows.Forms.RadioButton();
            this.rbSelectedNotebook = new System.Windows.Forms.RadioButton();
            this.rbOpenNotebook = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlSelectionButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // NotebookLibraryThumbs
            // 
            this.NotebookLibraryThumbs.TransparentColor = System.Drawing.Color.Transparent;
            this.NotebookLibraryThumbs.Images.Add("Virtual_Notebook_32X32.png", new System.Drawing.Bitmap(32, 32));
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (25)))), ((int) (((byte) (49)))), ((int) (((byte) (61)))));
            this.lblMessage.Name = "lblMessage";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.notebookSelectionList);
            this.panel1.Controls.Add(this.pnlSelectionButtons);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // notebookSelectionList
            // 
            this.notebookSelectionList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.notebookSelectionList, "notebookSelectionList");
            this.notebookSelectionList.AllowDrop = true;
            this.notebookSelectionList.BackColor = System.Drawing.SystemColors.Control;
            this.notebookSelectionList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.notebookSelectionList.CheckBoxes = true;
            this.notebookSelectionList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.notebookSelectionList.ContextMenuStrip = this.contextMenuStrip1;
            this.notebookSelectionList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("SelectedPenGroup", ""),
            new System.Windows.Forms.ListViewGroup("ArchivedNotebooksGroup", "Archived"),
            new System.Windows.Forms.ListViewGroup("VirtualNotebooksGroup", "Custom")});
            this.notebookSelectionList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.notebookSelectionList.HideSelection = false;
            this.notebookSelectionList.LargeImageList = this.NotebookLibraryThumbs;
            this.notebookSelectionList.MultiSelect = false;
            this.notebookSelectionList.Name = "notebookSelectionList";
            this.notebookSelectionList.OwnerDraw = true;
            this.notebookSelectionList.SmallImageList = this.NotebookLibraryThumbs;
            this.notebookSelectionList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.notebookSelectionList.TileSize = new System.Drawing.Size(125, 125);
            this.notebookSelectionList.UseCompatibleStateImageBehavior = false;
            this.notebookSelectionList.View = System.Windows.Forms.View.Details;
            this.notebookSelectionList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.notebookSelectionList_ItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.unselectAllToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // unselectAllToolStripMenuItem
            // 
            this.unselectAllToolStripMenuItem.Name = "unselectAllToolStripMenuItem";
            resources.ApplyResources(this.unselectAllToolStripMenuItem, "unselectAllToolStripMenuItem");
            this.unselectAllToolStripMenuItem.Click += new System.EventHandler(this.unselectAllToolStripMenuItem_Click);
            // 
            // pnlSelectionButtons
            // 
            this.pnlSelectionButtons.Controls.Add(this.rbAllNotebooks);
            this.pnlSelectionButtons.Controls.Add(this.rbSelectedNotebook);
            this.pnlSelectionButtons.Controls.Add(this.rbOpenNotebook);
            resources.ApplyResources(this.pnlSelectionButtons, "pnlSelectionButtons");
            this.pnlSelectionButtons.Name = "pnlSelectionButtons";
            // 
            // rbAllNotebooks
            // 
            resources.ApplyResources(this.rbAllNotebooks, "rbAllNotebooks");
            this.rbAllNotebooks.Checked = true;
            this.rbAllNotebooks.Name = "rbAllNotebooks";
            this.rbAllNotebooks.TabStop = true;
            this.rbAllNotebooks.UseVisualStyleBackColor = true;
            this.rbAllNotebooks.CheckedChanged += new System.EventHandler(this.rbAllNotebooks_CheckedChanged);
            // 
            // rbSelectedNotebook
            // 
            resources.ApplyResources(this.rbSelectedNotebook, "rbSelectedNotebook");
            this.rbSelectedNotebook.Name = "rbSelectedNotebook";
            this.rbSelectedNotebook.UseVisualStyleBackColor = true;
            this.rbSelectedNotebook.CheckedChanged += new System.EventHandler(this.rbSelectedNotebook_CheckedChanged);
            // 
            // rbOpenNotebook
            // 
            resources.ApplyResources(this.rbOpenNotebook, "rbOpenNotebook");
            this.rbOpenNotebook.Name = "rbOpenNotebook";
            this.rbOpenNotebook.UseVisualStyleBackColor = true;
            this.rbOpenNotebook.CheckedChanged += new System.EventHandler(this.rbOpenNotebook_CheckedChanged);
            // 
            // NotebookSelectionPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblMessage);
            this.Name = "NotebookSelectionPanel";
            this.panel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlSelectionButtons.ResumeLayout(false);
            this.pnlSelectionButtons.PerformLayout();
            this.ResumeLayout(false);
        }

        public event NotebookSelectionChangedEvent NotebookSelectionChanged;

        /// <summary>
        /// The local copy keeps a handler removed between the null check and the call from causing
        /// a null invocation.
        /// </summary>
        protected void DoNotebookSelectionChanged(ListView.CheckedListViewItemCollection checkedItems)
        {
            NotebookSelectionChangedEvent ev = NotebookSelectionChanged;
            if (ev != null) ev(checkedItems);
        }

        /// <summary>
        /// A null or empty message leaves the label unchanged. Carriage returns are stripped and
        /// each line feed becomes Environment.NewLine, so "a\r\nb" and "a\nb" display the same.
        /// </summary>
        public void CalculateMessage(string message, ContentAlignment textAlignment)
        {
            if (string.IsNullOrEmpty(message)) return;
            string newMessage = message.Replace("\r", "");
            newMessage = newMessage.Replace("\n", Environment.NewLine);
            lblMessage.Text = newMessage;
            lblMessage.TextAlign = textAlignment;
        }

        public override void Show(BaseWizard parent)
        {
            base.Show(parent);
            CalculateMessage(_message, _textAlignment);
        }

        /// <summary>
        /// Current maps to the pen group and Custom to the custom group; Archived and any other
        /// state go to the archived group. The keys must match the group names created in
        /// InitializeComponent.
        /// </summary>
        private ListViewGroup GetGroupForState(NotebookModel.NotebookState state)
        {
            ListViewGroup group;
            switch (state)
            {
                case NotebookModel.NotebookState.Current:
                    group = notebookSelectionList.Groups["SelectedPenGroup"];
                    break;
                case NotebookModel.NotebookState.Archived:
                    group = notebookSelectionList.Groups["ArchivedNotebooksGroup"];
                    break;
                case NotebookModel.NotebookState.Custom:
                    group = notebookSelectionList.Groups["VirtualNotebooksGroup"];
                    break;
                default:
                    group = notebookSelectionList.Groups["ArchivedNotebooksGroup"];
                    break;
            }
            return group;
        }

        /// <summary>
        /// Tag holds the notebook ID as a boxed long, which the radio handlers and populateSelected
        /// cast back; Name holds the same ID as text.
        /// </summary>
        private ListViewItem PopulateNotebookLibraryListItem(NotebookModel notebookModel)
        {
            ListViewGroup group = GetGroupForState(notebookModel.State);
            var iconName = Path.GetFileNameWithoutExtension(notebookModel.NotebookIcon);
            var index = NotebookLibraryThumbs.Images.IndexOfKey(iconName);
            var lvi = new ListViewItem
                          {
                              Text = notebookModel.Name,
                              Tag = notebookModel.ID,
                              ImageIndex = IconController.GetNotebookIconIndex(notebookModel.NotebookIcon, NotebookLibraryThumbs, notebookModel.State),
                              Group = @group,
                              Name = notebookModel.ID.ToString()
                          };
            // Items start checked only while the buttons are visible and the all-notebooks button
            // is chosen. Custom notebooks are then unchecked in every case, because the second
            // test overrides the first.
            if (pnlSelectionButtons.Visible && rbAllNotebooks.Checked)
                lvi.Checked = true;

            if (notebookModel.State == NotebookModel.NotebookState.Custom)
                lvi.Checked = false;

            return lvi;
        }

        /// <summary>
        /// Hides the base Parent, so assigning a container through this type also refreshes the
        /// message text.
        /// </summary>
        public new Control Parent
        {
            get { return base.Parent; }
            set
            {
                base.Parent = value;
                CalculateMessage(_message, _textAlignment);
            }
        }

        public NotebookSelectionPanel(string message, ContentAlignment textAlignment, long? penID, NotebookModel.NotebookState? notebookState, bool showTitle, 
                                      long[] notebooksForSelection, string scope, long? openNotebookID)
        {
            InitializeComponent();
            
            pnlSelectionButtons.Visible = ShowNotebookSelectionPanel;
            lblMessage.Visible = showTitle;

            if (!showTitle)
            {
                Padding = new Padding(Padding.Left, 10, Padding.Right, Padding.Bottom);
            }
            else if (!ShowNotebookSelectionPanel)
            {
                lblMessage.Height += pnlSelectionButtons.Height;
            }

            _message = message;
            OpenNotebookID = openNotebookID;
            _notebooksForSelection = notebooksForSelection;
            _textAlignment = textAlignment;
            CanFinish = false;

            // Group headers show only when no state filter is given. A state loads that state's
            // notebooks for penID; null loads all searchable notebooks for the pen.
            notebookSelectionList.ShowGroups = notebookState == null;
            IconController.LoadIconsForNotebooks(NotebookLibraryThumbs);
            ResultSet<NotebookModel> notebooks = notebookState != null ? NotebookTable.SelectNotebooksByState(penID, (NotebookModel.NotebookState) notebookState) :
                                                NotebookTable.SelectAllNotebooksForSearch((long) penID);
            // With this subscription on the table instance, notebooks created later are added to
            // this list.
            NotebookTable.CreateInstance().TableAfterUpdate += NotebookSelectionPanel_TableAfterUpdate;
            if (notebooks.Rows.Count > 0)
            {
                notebookSelectionList.SuspendLayout();
                notebookSelectionList.Items.Clear();
                if (penID != null)
                    notebookSelectionList.Groups["SelectedPenGroup"].Header = PenTable.CreateInstance().GetRow((long)penID).Name;

                foreach (var notebookModel in notebooks.Rows.Values)
                {
                    var item = PopulateNotebookLibraryListItem(notebookModel);
                    notebookSelectionList.Items.Add(item);
                    // Scope handling runs after this loop, so this test sees the radio state set
                    // by InitializeComponent, in which rbAllNotebooks is checked.
                    if (rbOpenNotebook.Checked)
                    {
                        var itemKey = (long?)item.Tag;
                        if (itemKey == OpenNotebookID && OpenNotebookID != null)
                            item.Checked = true;
                    }
                }

                // Setting Checked fires the matching CheckedChanged handler, which rewrites the
                // item checks. An open-notebook scope with no open notebook ID falls back to all
                // notebooks.
                if (!String.IsNullOrEmpty(scope))
                {
                    if (scope.Equals(SearchSettings.SCOPE_SELECTEDNOTEBOOKS))
                        rbSelectedNotebook.Checked = true;
                    if (scope.Equals(SearchSettings.SCOPE_ALLNOTEBOOKS) || (OpenNotebookID == null && scope.Equals(SearchSettings.SCOPE_OPENNOTEBOOK)))
                    {
                        rbAllNotebooks.Checked = true;
                        notebookSelectionList.Enabled = false;
                    }
                    if (scope.Equals(SearchSettings.SCOPE_OPENNOTEBOOK))
                    {
                        if (OpenNotebookID != null)
                            rbOpenNotebook.Checked = true;
                    }
                }

                notebookSelectionList.ResumeLayout(true);
                // A single notebook ends up checked whatever scope was applied.
                if (notebookSelectionList.Items.Count == 1)
                    notebookSelectionList.Items[0].Checked = true;
            }            
        }

        /// <summary>
        /// Only models whose last action is Created are added, already checked; other updates leave
        /// the list untouched.
        /// </summary>
        private void NotebookSelectionPanel_TableAfterUpdate(AfterUpdateEventArguments<NotebookModel> updateArguments)
        {
            foreach (var notebookModel in updateArguments.ModelsUpdated.Values)
            {
                if (notebookModel.LastUpdateAction == UpdateActionPerformed.Created)
                {
                    var item = notebookSelectionList.Items.Add(PopulateNotebookLibraryListItem(notebookModel));
                    item.Checked = true;
                }
            }               
        }

        /// <summary>
        /// While any item is checked, subscribers get the checked collection, but only if the
        /// changed item has a Tag. When the last check is cleared, they get null.
        /// </summary>
        private void notebookSelectionList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (notebookSelectionList.CheckedItems.Count > 0)
            {
                if (e.Item.Tag != null)
                    DoNotebookSelectionChanged(notebookSelectionList.CheckedItems);
            }
            else
                DoNotebookSelectionChanged(null);
        }

        /// <summary>
        /// Runs both when this button gains its check and when it loses it. Each item is checked
        /// only if its Tag equals a non-null OpenNotebookID, so a null ID clears every item. The
        /// list is enabled only while rbSelectedNotebook is checked.
        /// </summary>
        private void rbOpenNotebook_CheckedChanged(object sender, EventArgs e)
        {
            notebookSelectionList.Enabled = rbSelectedNotebook.Checked;
            foreach (ListViewItem item in notebookSelectionList.Items)
            {
                item.Checked = item.Tag != null && (long?) item.Tag == OpenNotebookID && OpenNotebookID != null;
            }
        }

        private void rbAllNotebooks_CheckedChanged(object sender, EventArgs e)
        {
            notebookSelectionList.Enabled = rbSelectedNotebook.Checked;

            // Only gaining the check marks every item; losing it leaves the marks for the newly
            // checked button's handler to rewrite.
            if (rbAllNotebooks.Checked)
            {
                foreach (ListViewItem item in notebookSelectionList.Items)
                {
                    item.Checked = true;
                }
            }
        }

        /// <summary>
        /// Every item gets the same state, and each change raises ItemChecked and so
        /// NotebookSelectionChanged.
        /// </summary>
        private void selectAllItems(bool select)
        {
            foreach (ListViewItem item in notebookSelectionList.Items)
            {
                item.Checked = select;
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectAllItems(true);
        }

        private void unselectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectAllItems(false);
        }

        /// <summary>
        /// Checks exactly the items whose Tag appears in _notebooksForSelection and unchecks the
        /// rest; a null array unchecks all. For IDs {3, 7}, only items 3 and 7 end up checked.
        /// </summary>
        private void populateSelected()
        {
            bool selected = false;

            if (_notebooksForSelection != null)
            {
                foreach (ListViewItem item in notebookSelectionList.Items)
                {
                    foreach (long notebookId in _notebooksForSelection)
                    {
                        if ((long)item.Tag == notebookId)
                        {
                            item.Checked = true;
                            selected = true;
                            break;
                        }
                    }

                    if (!selected)
                    {
                        item.Checked = false;
                    }

                    // The flag is reset per item so that one match does not carry over to the next
                    // item.
                    selected = false;
                }
            }
            else
            {
                foreach (ListViewItem item in notebookSelectionList.Items)
                {
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Runs on both check and uncheck of this button, re-applying the preset selection either
        /// way.
        /// </summary>
        private void rbSelectedNotebook_CheckedChanged(object sender, EventArgs e)
        {
            populateSelected();
        }

        public delegate void NotebookSelectionChangedEvent(System.Windows.Forms.ListView.CheckedListViewItemCollection checkedItems);
    }
}
