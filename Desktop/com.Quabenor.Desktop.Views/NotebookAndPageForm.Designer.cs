using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Graphics;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Views {
    public partial class NotebookAndPageForm : BaseViewForm {
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotebookAndPageForm));
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.TabAndNotebookPageSplitter = new System.Windows.Forms.SplitContainer();
            this.NotebookListTabs = new com.Quabenor.Common.Controls.UI.DesktopTabControl();
            this.tabLibrary = new System.Windows.Forms.TabPage();
            this.NotebookLibraryList = new com.Quabenor.Common.Controls.UI.CollapsibleListView();
            this.LibraryMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToFavoritesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RenameNotebookContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.archiveNotebookContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteNotebookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupNotebookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customNotebooksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateCustomNotebookMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addPagesToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.collapseAllNotebooksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllNotebooksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NotebookLibraryThumbs = new System.Windows.Forms.ImageList(this.components);
            this.tabSearch = new System.Windows.Forms.TabPage();
            this.searchResultsTab = new com.Quabenor.Desktop.CustomControls.PageViewTabs.SearchTab();
            this.tabSearchContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addPagesToCustomFromTabSearchToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlSearchInformation = new System.Windows.Forms.Panel();
            this.btnSearchClose = new System.Windows.Forms.Button();
            this.lblPagesValue = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblResultsValue = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSearchParamsValue = new System.Windows.Forms.Label();
            this.lblSearchParams = new System.Windows.Forms.Label();
            this.lblSearchTermValue = new System.Windows.Forms.Label();
            this.lblSearchTerm = new System.Windows.Forms.Label();
            this.tabSession = new System.Windows.Forms.TabPage();
            this.SessionResultsList = new com.Quabenor.Desktop.CustomControls.PageViewTabs.NotebookViewSessionTab();
            this.pnlSessionTabTop = new System.Windows.Forms.Panel();
            this.btnCloseSession = new System.Windows.Forms.Button();
            this.tabHistory = new System.Windows.Forms.TabPage();
            this.HistoryList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.tabFavorites = new System.Windows.Forms.TabPage();
            this.FavoritesList = new System.Windows.Forms.ListView();
            this.FavoritesMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeFromFavoritesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.NotebookView = new System.Windows.Forms.Panel();
            this.PageViewPanel = new System.Windows.Forms.TableLayoutPanel();
            this.vistaPanel1 = new com.Quabenor.Common.Controls.UI.VistaPanel();
            this.singlePageNavBar = new com.Quabenor.Desktop.CustomControls.DesktopNavigationBar();
            this.PageViewer = new com.Quabenor.Desktop.CustomControls.DesktopPageViewer();
            this.ThumbnailContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.printContexttoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewPageSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToVirtualNotebookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotatePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.right90DegreesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.left90DegreesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.degreesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toSVGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageWithBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageWithoutBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toMicrosoftOneNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyClipboardContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyWithBackgroundContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyWithoutBackgroundContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertToTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlEmptyBackground = new System.Windows.Forms.Panel();
            this.lblBackgroundMessage = new System.Windows.Forms.Label();
            this.NotebookViewPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PageControlPanel = new com.Quabenor.Common.Controls.UI.VistaPanel();
            this.thumbnailNavBar = new com.Quabenor.Desktop.CustomControls.DesktopNavigationBar();
            this.NotebookThumbnailList = new com.Quabenor.Common.Controls.UI.DesktopListView();
            this.NotebookPageBackgrounds = new com.Quabenor.Desktop.CustomControls.DesktopNotebookImageContainer(this.components);
            this.lsAudioBar1 = new com.Quabenor.Desktop.CustomControls.LSAudioBar();
            this.BaseLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pnlToolbar = new System.Windows.Forms.Panel();
            this.btnUploadSession = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.ConvertToTextBtn = new com.Quabenor.Common.Controls.UI.VistaImageButton();
            this.btnUploadPages = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.txtSearchControl = new com.Quabenor.Common.Controls.UI.TextBoxWithButton();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.collapsibleListView1 = new com.Quabenor.Common.Controls.UI.CollapsibleListView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.desktopListView1 = new com.Quabenor.Common.Controls.UI.DesktopListView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.listView2 = new System.Windows.Forms.ListView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.NotebookThumbToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tabSessionContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addPagesToCustomFromTabSessionToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.TabAndNotebookPageSplitter.Panel1.SuspendLayout();
            this.TabAndNotebookPageSplitter.Panel2.SuspendLayout();
            this.TabAndNotebookPageSplitter.SuspendLayout();
            this.NotebookListTabs.SuspendLayout();
            this.tabLibrary.SuspendLayout();
            this.LibraryMenu.SuspendLayout();
            this.tabSearch.SuspendLayout();
            this.tabSearchContextMenu.SuspendLayout();
            this.pnlSearchInformation.SuspendLayout();
            this.tabSession.SuspendLayout();
            this.pnlSessionTabTop.SuspendLayout();
            this.tabHistory.SuspendLayout();
            this.tabFavorites.SuspendLayout();
            this.FavoritesMenu.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.NotebookView.SuspendLayout();
            this.PageViewPanel.SuspendLayout();
            this.vistaPanel1.SuspendLayout();
            this.ThumbnailContextMenu.SuspendLayout();
            this.pnlEmptyBackground.SuspendLayout();
            this.NotebookViewPanel.SuspendLayout();
            this.PageControlPanel.SuspendLayout();
            this.BaseLayoutPanel.SuspendLayout();
            this.pnlToolbar.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabSessionContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerMain.ForeColor = System.Drawing.Color.Transparent;
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.TabAndNotebookPageSplitter);
            // 
            // splitContainerMain.Panel2
            // 
            resources.ApplyResources(this.splitContainerMain.Panel2, "splitContainerMain.Panel2");
            this.splitContainerMain.Panel2Collapsed = true;
            // 
            // TabAndNotebookPageSplitter
            // 
            this.TabAndNotebookPageSplitter.AllowDrop = true;
            this.TabAndNotebookPageSplitter.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.TabAndNotebookPageSplitter, "TabAndNotebookPageSplitter");
            this.TabAndNotebookPageSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.TabAndNotebookPageSplitter.Name = "TabAndNotebookPageSplitter";
            // 
            // TabAndNotebookPageSplitter.Panel1
            // 
            this.TabAndNotebookPageSplitter.Panel1.AllowDrop = true;
            this.TabAndNotebookPageSplitter.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.TabAndNotebookPageSplitter.Panel1.Controls.Add(this.NotebookListTabs);
            resources.ApplyResources(this.TabAndNotebookPageSplitter.Panel1, "TabAndNotebookPageSplitter.Panel1");
            // 
            // TabAndNotebookPageSplitter.Panel2
            // 
            this.TabAndNotebookPageSplitter.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.TabAndNotebookPageSplitter.Panel2.Controls.Add(this.splitContainer1);
            // 
            // NotebookListTabs
            // 
            resources.ApplyResources(this.NotebookListTabs, "NotebookListTabs");
            this.NotebookListTabs.AllowDrop = true;
            this.NotebookListTabs.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.NotebookListTabs.Controls.Add(this.tabLibrary);
            this.NotebookListTabs.Controls.Add(this.tabSearch);
            this.NotebookListTabs.Controls.Add(this.tabSession);
            this.NotebookListTabs.Controls.Add(this.tabHistory);
            this.NotebookListTabs.Controls.Add(this.tabFavorites);
            this.NotebookListTabs.InsideBorderColor = System.Drawing.Color.Gray;
            this.NotebookListTabs.MinimumSize = new System.Drawing.Size(50, 0);
            this.NotebookListTabs.Multiline = true;
            this.NotebookListTabs.Name = "NotebookListTabs";
            this.NotebookListTabs.SelectedIndex = 0;
            this.NotebookListTabs.SelectedTabBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.NotebookListTabs.SelectedTabBorderColor = System.Drawing.Color.Gray;
            this.NotebookListTabs.SelectedTabTextColor = System.Drawing.Color.Black;
            this.NotebookListTabs.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.NotebookListTabs.UnSelectedTabBackgroundColor = System.Drawing.Color.White;
            this.NotebookListTabs.UnselectedTabBorderColor = System.Drawing.Color.Gray;
            this.NotebookListTabs.UnselectedTabTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(141)))));
            // 
            // tabLibrary
            // 
            this.tabLibrary.BackColor = System.Drawing.Color.Transparent;
            this.tabLibrary.Controls.Add(this.NotebookLibraryList);
            resources.ApplyResources(this.tabLibrary, "tabLibrary");
            this.tabLibrary.Name = "tabLibrary";
            this.tabLibrary.UseVisualStyleBackColor = true;
            // 
            // NotebookLibraryList
            // 
            this.NotebookLibraryList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.NotebookLibraryList, "NotebookLibraryList");
            this.NotebookLibraryList.AllowDrop = true;
            this.NotebookLibraryList.BackColor = System.Drawing.Color.White;
            this.NotebookLibraryList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.NotebookLibraryList.ContextMenuStrip = this.LibraryMenu;
            this.NotebookLibraryList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("NotebookActiveLibraryGroup", ""),
            new System.Windows.Forms.ListViewGroup("NotebookArchiveGroup", "Archived"),
            new System.Windows.Forms.ListViewGroup("NotebookVirtualGroup", "Custom")});
            this.NotebookLibraryList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.NotebookLibraryList.HideSelection = false;
            this.NotebookLibraryList.LabelEdit = true;
            this.NotebookLibraryList.MinimumSize = new System.Drawing.Size(20, 0);
            this.NotebookLibraryList.MultiSelect = false;
            this.NotebookLibraryList.Name = "NotebookLibraryList";
            this.NotebookLibraryList.OwnerDraw = true;
            this.NotebookLibraryList.SmallImageList = this.NotebookLibraryThumbs;
            this.NotebookLibraryList.TileSize = new System.Drawing.Size(50, 50);
            this.NotebookLibraryList.UseCompatibleStateImageBehavior = false;
            this.NotebookLibraryList.View = System.Windows.Forms.View.SmallIcon;
            this.NotebookLibraryList.ItemActivate += new System.EventHandler(this.NotebookLibraryList_ItemActivate);
            this.NotebookLibraryList.DragDrop += new System.Windows.Forms.DragEventHandler(this.NotebookLibraryList_DragDrop);
            this.NotebookLibraryList.DragLeave += new System.EventHandler(this.NotebookLibraryList_DragLeave);
            this.NotebookLibraryList.DragOver += new System.Windows.Forms.DragEventHandler(this.NotebookLibraryList_DragOver);
            // 
            // LibraryMenu
            // 
            this.LibraryMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToFavoritesToolStripMenuItem,
            this.RenameNotebookContextMenuToolStripMenuItem,
            this.archiveNotebookContextToolStripMenuItem,
            this.deleteNotebookToolStripMenuItem,
            this.backupNotebookToolStripMenuItem,
            this.customNotebooksToolStripMenuItem,
            this.toolStripSeparator1,
            this.collapseAllNotebooksToolStripMenuItem,
            this.expandAllNotebooksToolStripMenuItem});
            this.LibraryMenu.Name = "LibraryMenu";
            resources.ApplyResources(this.LibraryMenu, "LibraryMenu");
            // 
            // addToFavoritesToolStripMenuItem
            // 
            this.addToFavoritesToolStripMenuItem.Name = "addToFavoritesToolStripMenuItem";
            resources.ApplyResources(this.addToFavoritesToolStripMenuItem, "addToFavoritesToolStripMenuItem");
            this.addToFavoritesToolStripMenuItem.Click += new System.EventHandler(this.addToFavoritesToolStripMenuItem_Click);
            // 
            // RenameNotebookContextMenuToolStripMenuItem
            // 
            resources.ApplyResources(this.RenameNotebookContextMenuToolStripMenuItem, "RenameNotebookContextMenuToolStripMenuItem");
            this.RenameNotebookContextMenuToolStripMenuItem.Name = "RenameNotebookContextMenuToolStripMenuItem";
            // 
            // archiveNotebookContextToolStripMenuItem
            // 
            resources.ApplyResources(this.archiveNotebookContextToolStripMenuItem, "archiveNotebookContextToolStripMenuItem");
            this.archiveNotebookContextToolStripMenuItem.Name = "archiveNotebookContextToolStripMenuItem";
            // 
            // deleteNotebookToolStripMenuItem
            // 
            this.deleteNotebookToolStripMenuItem.Name = "deleteNotebookToolStripMenuItem";
            resources.ApplyResources(this.deleteNotebookToolStripMenuItem, "deleteNotebookToolStripMenuItem");
            // 
            // backupNotebookToolStripMenuItem
            // 
            this.backupNotebookToolStripMenuItem.Name = "backupNotebookToolStripMenuItem";
            resources.ApplyResources(this.backupNotebookToolStripMenuItem, "backupNotebookToolStripMenuItem");
            // 
            // customNotebooksToolStripMenuItem
            // 
            this.customNotebooksToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CreateCustomNotebookMenuItem,
            this.addPagesToToolStripMenuItem});
            this.customNotebooksToolStripMenuItem.Name = "customNotebooksToolStripMenuItem";
            resources.ApplyResources(this.customNotebooksToolStripMenuItem, "customNotebooksToolStripMenuItem");
            // 
            // CreateCustomNotebookMenuItem
            // 
            this.CreateCustomNotebookMenuItem.Name = "CreateCustomNotebookMenuItem";
            resources.ApplyResources(this.CreateCustomNotebookMenuItem, "CreateCustomNotebookMenuItem");
            // 
            // addPagesToToolStripMenuItem
            // 
            resources.ApplyResources(this.addPagesToToolStripMenuItem, "addPagesToToolStripMenuItem");
            this.addPagesToToolStripMenuItem.Name = "addPagesToToolStripMenuItem";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // collapseAllNotebooksToolStripMenuItem
            // 
            this.collapseAllNotebooksToolStripMenuItem.Name = "collapseAllNotebooksToolStripMenuItem";
            resources.ApplyResources(this.collapseAllNotebooksToolStripMenuItem, "collapseAllNotebooksToolStripMenuItem");
            // 
            // expandAllNotebooksToolStripMenuItem
            // 
            this.expandAllNotebooksToolStripMenuItem.Name = "expandAllNotebooksToolStripMenuItem";
            resources.ApplyResources(this.expandAllNotebooksToolStripMenuItem, "expandAllNotebooksToolStripMenuItem");
            // 
            // NotebookLibraryThumbs
            // 
            this.NotebookLibraryThumbs.TransparentColor = System.Drawing.Color.Transparent;
            this.NotebookLibraryThumbs.Images.Add("Icon-0x3ce96ea355e05d59-0-1_0-Archive.Png", new System.Drawing.Bitmap(32, 32));
            // 
            // tabSearch
            // 
            this.tabSearch.BackColor = System.Drawing.Color.Transparent;
            this.tabSearch.Controls.Add(this.searchResultsTab);
            this.tabSearch.Controls.Add(this.pnlSearchInformation);
            resources.ApplyResources(this.tabSearch, "tabSearch");
            this.tabSearch.Name = "tabSearch";
            this.tabSearch.UseVisualStyleBackColor = true;
            // 
            // searchResultsTab
            // 
            this.searchResultsTab.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.searchResultsTab, "searchResultsTab");
            this.searchResultsTab.AllowDrop = true;
            this.searchResultsTab.BackColor = System.Drawing.Color.White;
            this.searchResultsTab.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchResultsTab.ContextMenuStrip = this.tabSearchContextMenu;
            this.searchResultsTab.EmptyStackImageKey = null;
            this.searchResultsTab.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("searchResultsTab.Groups", ""),
            new System.Windows.Forms.ListViewGroup("searchResultsTab.Groups1", ""),
            new System.Windows.Forms.ListViewGroup("searchResultsTab.Groups2", "")});
            this.searchResultsTab.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.searchResultsTab.HideSelection = false;
            this.searchResultsTab.ImageBorderColor = System.Drawing.Color.Black;
            this.searchResultsTab.ImageSize = 98;
            this.searchResultsTab.ItemSpacing = new System.Drawing.Size(2, 30);
            this.searchResultsTab.Name = "searchResultsTab";
            this.searchResultsTab.OwnerDraw = true;
            this.searchResultsTab.SelectBorderSize = 8;
            this.searchResultsTab.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(186)))), ((int)(((byte)(206)))));
            this.searchResultsTab.ShowFocusRectangle = false;
            this.searchResultsTab.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.searchResultsTab.TileSize = new System.Drawing.Size(50, 50);
            this.searchResultsTab.UseCompatibleStateImageBehavior = false;
            this.searchResultsTab.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.searchResultsTab_GiveFeedback);
            this.searchResultsTab.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.searchResultsTab_ItemDrag);
            // 
            // tabSearchContextMenu
            // 
            this.tabSearchContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addPagesToCustomFromTabSearchToolStripMenuItem1});
            this.tabSearchContextMenu.Name = "tabSearchAndSessionContextMenu";
            resources.ApplyResources(this.tabSearchContextMenu, "tabSearchContextMenu");
            // 
            // addPagesToCustomFromTabSearchToolStripMenuItem1
            // 
            this.addPagesToCustomFromTabSearchToolStripMenuItem1.Name = "addPagesToCustomFromTabSearchToolStripMenuItem1";
            resources.ApplyResources(this.addPagesToCustomFromTabSearchToolStripMenuItem1, "addPagesToCustomFromTabSearchToolStripMenuItem1");
            // 
            // pnlSearchInformation
            // 
            this.pnlSearchInformation.BackColor = System.Drawing.Color.White;
            this.pnlSearchInformation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearchInformation.Controls.Add(this.btnSearchClose);
            this.pnlSearchInformation.Controls.Add(this.lblPagesValue);
            this.pnlSearchInformation.Controls.Add(this.label5);
            this.pnlSearchInformation.Controls.Add(this.lblResultsValue);
            this.pnlSearchInformation.Controls.Add(this.label3);
            this.pnlSearchInformation.Controls.Add(this.lblSearchParamsValue);
            this.pnlSearchInformation.Controls.Add(this.lblSearchParams);
            this.pnlSearchInformation.Controls.Add(this.lblSearchTermValue);
            this.pnlSearchInformation.Controls.Add(this.lblSearchTerm);
            resources.ApplyResources(this.pnlSearchInformation, "pnlSearchInformation");
            this.pnlSearchInformation.Name = "pnlSearchInformation";
            this.pnlSearchInformation.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // btnSearchClose
            // 
            resources.ApplyResources(this.btnSearchClose, "btnSearchClose");
            this.btnSearchClose.FlatAppearance.BorderSize = 0;
            this.btnSearchClose.ForeColor = System.Drawing.Color.DarkRed;
            this.btnSearchClose.Name = "btnSearchClose";
            this.btnSearchClose.UseVisualStyleBackColor = true;
            this.btnSearchClose.Click += new System.EventHandler(this.btnSearchClose_Click);
            // 
            // lblPagesValue
            // 
            this.lblPagesValue.AutoEllipsis = true;
            resources.ApplyResources(this.lblPagesValue, "lblPagesValue");
            this.lblPagesValue.ForeColor = System.Drawing.Color.Black;
            this.lblPagesValue.Name = "lblPagesValue";
            this.lblPagesValue.UseMnemonic = false;
            this.lblPagesValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.label5.Name = "label5";
            this.label5.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // lblResultsValue
            // 
            this.lblResultsValue.AutoEllipsis = true;
            resources.ApplyResources(this.lblResultsValue, "lblResultsValue");
            this.lblResultsValue.ForeColor = System.Drawing.Color.Black;
            this.lblResultsValue.Name = "lblResultsValue";
            this.lblResultsValue.UseMnemonic = false;
            this.lblResultsValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.label3.Name = "label3";
            this.label3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // lblSearchParamsValue
            // 
            this.lblSearchParamsValue.AutoEllipsis = true;
            resources.ApplyResources(this.lblSearchParamsValue, "lblSearchParamsValue");
            this.lblSearchParamsValue.ForeColor = System.Drawing.Color.Black;
            this.lblSearchParamsValue.Name = "lblSearchParamsValue";
            this.lblSearchParamsValue.UseMnemonic = false;
            this.lblSearchParamsValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // lblSearchParams
            // 
            resources.ApplyResources(this.lblSearchParams, "lblSearchParams");
            this.lblSearchParams.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblSearchParams.Name = "lblSearchParams";
            this.lblSearchParams.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // lblSearchTermValue
            // 
            this.lblSearchTermValue.AutoEllipsis = true;
            this.lblSearchTermValue.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblSearchTermValue, "lblSearchTermValue");
            this.lblSearchTermValue.Name = "lblSearchTermValue";
            this.lblSearchTermValue.UseMnemonic = false;
            this.lblSearchTermValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // lblSearchTerm
            // 
            resources.ApplyResources(this.lblSearchTerm, "lblSearchTerm");
            this.lblSearchTerm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblSearchTerm.Name = "lblSearchTerm";
            this.lblSearchTerm.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SearchParamsClick);
            // 
            // tabSession
            // 
            this.tabSession.Controls.Add(this.SessionResultsList);
            this.tabSession.Controls.Add(this.pnlSessionTabTop);
            resources.ApplyResources(this.tabSession, "tabSession");
            this.tabSession.Name = "tabSession";
            this.tabSession.UseVisualStyleBackColor = true;
            // 
            // SessionResultsList
            // 
            this.SessionResultsList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.SessionResultsList, "SessionResultsList");
            this.SessionResultsList.AllowDrop = true;
            this.SessionResultsList.BackColor = System.Drawing.Color.White;
            this.SessionResultsList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SessionResultsList.ContextMenuStrip = this.tabSessionContextMenu;
            this.SessionResultsList.CurrentSessionID = null;
            this.SessionResultsList.EmptyStackImageKey = null;
            this.SessionResultsList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("SessionResultsList.Groups", ""),
            new System.Windows.Forms.ListViewGroup("SessionResultsList.Groups1", ""),
            new System.Windows.Forms.ListViewGroup("SessionResultsList.Groups2", "")});
            this.SessionResultsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.SessionResultsList.HideSelection = false;
            this.SessionResultsList.ImageBorderColor = System.Drawing.Color.Black;
            this.SessionResultsList.ImageSize = 98;
            this.SessionResultsList.ItemSpacing = new System.Drawing.Size(2, 30);
            this.SessionResultsList.Name = "SessionResultsList";
            this.SessionResultsList.OwnerDraw = true;
            this.SessionResultsList.SelectBorderSize = 8;
            this.SessionResultsList.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(186)))), ((int)(((byte)(206)))));
            this.SessionResultsList.ShowFocusRectangle = false;
            this.SessionResultsList.SmallImageList = this.NotebookLibraryThumbs;
            this.SessionResultsList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.SessionResultsList.TileSize = new System.Drawing.Size(50, 50);
            this.SessionResultsList.UseCompatibleStateImageBehavior = false;
            this.SessionResultsList.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.SessionResultsList_GiveFeedback);
            this.SessionResultsList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.SessionResultsList_ItemDrag);
            // 
            // pnlSessionTabTop
            // 
            this.pnlSessionTabTop.Controls.Add(this.btnCloseSession);
            resources.ApplyResources(this.pnlSessionTabTop, "pnlSessionTabTop");
            this.pnlSessionTabTop.Name = "pnlSessionTabTop";
            // 
            // btnCloseSession
            // 
            resources.ApplyResources(this.btnCloseSession, "btnCloseSession");
            this.btnCloseSession.FlatAppearance.BorderSize = 0;
            this.btnCloseSession.ForeColor = System.Drawing.Color.DarkRed;
            this.btnCloseSession.Name = "btnCloseSession";
            this.btnCloseSession.UseVisualStyleBackColor = true;
            this.btnCloseSession.Click += new System.EventHandler(this.btnCloseSession_Click);
            // 
            // tabHistory
            // 
            this.tabHistory.Controls.Add(this.HistoryList);
            resources.ApplyResources(this.tabHistory, "tabHistory");
            this.tabHistory.Name = "tabHistory";
            this.tabHistory.UseVisualStyleBackColor = true;
            // 
            // HistoryList
            // 
            this.HistoryList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.HistoryList.BackColor = System.Drawing.Color.White;
            this.HistoryList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.HistoryList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            resources.ApplyResources(this.HistoryList, "HistoryList");
            this.HistoryList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("HistoryGroup", "History")});
            this.HistoryList.LargeImageList = this.NotebookLibraryThumbs;
            this.HistoryList.Name = "HistoryList";
            this.HistoryList.SmallImageList = this.NotebookLibraryThumbs;
            this.HistoryList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.HistoryList.TileSize = new System.Drawing.Size(178, 50);
            this.HistoryList.UseCompatibleStateImageBehavior = false;
            this.HistoryList.View = System.Windows.Forms.View.Tile;
            this.HistoryList.ItemActivate += new System.EventHandler(this.NotebookLibraryList_ItemActivate);
            // 
            // tabFavorites
            // 
            this.tabFavorites.Controls.Add(this.FavoritesList);
            resources.ApplyResources(this.tabFavorites, "tabFavorites");
            this.tabFavorites.Name = "tabFavorites";
            this.tabFavorites.UseVisualStyleBackColor = true;
            // 
            // FavoritesList
            // 
            this.FavoritesList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.FavoritesList, "FavoritesList");
            this.FavoritesList.BackColor = System.Drawing.Color.White;
            this.FavoritesList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FavoritesList.ContextMenuStrip = this.FavoritesMenu;
            this.FavoritesList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("FavoritesGroup", "Favorites")});
            this.FavoritesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.FavoritesList.LargeImageList = this.NotebookLibraryThumbs;
            this.FavoritesList.Name = "FavoritesList";
            this.FavoritesList.SmallImageList = this.NotebookLibraryThumbs;
            this.FavoritesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.FavoritesList.TileSize = new System.Drawing.Size(200, 50);
            this.FavoritesList.UseCompatibleStateImageBehavior = false;
            this.FavoritesList.View = System.Windows.Forms.View.SmallIcon;
            this.FavoritesList.ItemActivate += new System.EventHandler(this.NotebookLibraryList_ItemActivate);
            // 
            // FavoritesMenu
            // 
            this.FavoritesMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeFromFavoritesToolStripMenuItem});
            this.FavoritesMenu.Name = "FavoritesMenu";
            resources.ApplyResources(this.FavoritesMenu, "FavoritesMenu");
            // 
            // removeFromFavoritesToolStripMenuItem
            // 
            this.removeFromFavoritesToolStripMenuItem.Name = "removeFromFavoritesToolStripMenuItem";
            resources.ApplyResources(this.removeFromFavoritesToolStripMenuItem, "removeFromFavoritesToolStripMenuItem");
            this.removeFromFavoritesToolStripMenuItem.Click += new System.EventHandler(this.removeFromFavoritesToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.NotebookView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lsAudioBar1);
            // 
            // NotebookView
            // 
            this.NotebookView.Controls.Add(this.PageViewPanel);
            this.NotebookView.Controls.Add(this.pnlEmptyBackground);
            this.NotebookView.Controls.Add(this.NotebookViewPanel);
            resources.ApplyResources(this.NotebookView, "NotebookView");
            this.NotebookView.Name = "NotebookView";
            // 
            // PageViewPanel
            // 
            resources.ApplyResources(this.PageViewPanel, "PageViewPanel");
            this.PageViewPanel.Controls.Add(this.vistaPanel1, 0, 0);
            this.PageViewPanel.Controls.Add(this.PageViewer, 0, 1);
            this.PageViewPanel.Name = "PageViewPanel";
            // 
            // vistaPanel1
            // 
            this.vistaPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.vistaPanel1.BaseColor = System.Drawing.Color.Transparent;
            this.vistaPanel1.BorderTop = false;
            this.vistaPanel1.BorderTopColor = System.Drawing.Color.WhiteSmoke;
            this.vistaPanel1.Controls.Add(this.singlePageNavBar);
            this.vistaPanel1.CornerRadius = 0;
            resources.ApplyResources(this.vistaPanel1, "vistaPanel1");
            this.vistaPanel1.Name = "vistaPanel1";
            // 
            // singlePageNavBar
            // 
            resources.ApplyResources(this.singlePageNavBar, "singlePageNavBar");
            this.singlePageNavBar.BackColor = System.Drawing.Color.Transparent;
            this.singlePageNavBar.CurrentPage = -1;
            this.singlePageNavBar.ForeColor = System.Drawing.Color.Black;
            this.singlePageNavBar.MaximumPages = 0;
            this.singlePageNavBar.MaximumZoom = 400;
            this.singlePageNavBar.MinimumZoom = 100;
            this.singlePageNavBar.Name = "singlePageNavBar";
            this.singlePageNavBar.NotebookIcon = null;
            this.singlePageNavBar.NotebookName = "notebook";
            this.singlePageNavBar.ZoomAmount = 100;
            // 
            // PageViewer
            // 
            this.PageViewer.ContextMenuStrip = this.ThumbnailContextMenu;
            this.PageViewer.CurrentPageItem = null;
            this.PageViewer.DefaultStrokePen = null;
            resources.ApplyResources(this.PageViewer, "PageViewer");
            this.PageViewer.FirstStroke = 0;
            this.PageViewer.FirstStrokePoint = 0;
            this.PageViewer.FitToPageZoomLevel = 100F;
            this.PageViewer.Image = null;
            this.PageViewer.LastStroke = 0;
            this.PageViewer.LastStrokePoint = 0;
            this.PageViewer.Name = "PageViewer";
            this.PageViewer.PageSize = new System.Drawing.Size(5754, 7447);
            this.PageViewer.Rotation = 0;
            this.PageViewer.ScrollX = 0;
            this.PageViewer.ScrollY = 0;
            this.PageViewer.SearchResults = null;
            this.PageViewer.StrokePen = null;
            this.PageViewer.Strokes = null;
            this.PageViewer.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PageViewer_KeyUp);
            // 
            // ThumbnailContextMenu
            // 
            this.ThumbnailContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printContexttoolStripMenuItem,
            this.viewPageSourceToolStripMenuItem,
            this.addToVirtualNotebookToolStripMenuItem,
            this.uploadContextToolStripMenuItem,
            this.deletePagesToolStripMenuItem,
            this.rotatePageToolStripMenuItem,
            this.exportPagesToolStripMenuItem,
            this.copyClipboardContextToolStripMenuItem,
            this.convertToTextToolStripMenuItem});
            this.ThumbnailContextMenu.Name = "ThumbnailContextMenu";
            resources.ApplyResources(this.ThumbnailContextMenu, "ThumbnailContextMenu");
            this.ThumbnailContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ThumbnailContextMenu_Opening);
            // 
            // printContexttoolStripMenuItem
            // 
            resources.ApplyResources(this.printContexttoolStripMenuItem, "printContexttoolStripMenuItem");
            this.printContexttoolStripMenuItem.Name = "printContexttoolStripMenuItem";
            // 
            // viewPageSourceToolStripMenuItem
            // 
            resources.ApplyResources(this.viewPageSourceToolStripMenuItem, "viewPageSourceToolStripMenuItem");
            this.viewPageSourceToolStripMenuItem.Name = "viewPageSourceToolStripMenuItem";
            // 
            // addToVirtualNotebookToolStripMenuItem
            // 
            this.addToVirtualNotebookToolStripMenuItem.Name = "addToVirtualNotebookToolStripMenuItem";
            resources.ApplyResources(this.addToVirtualNotebookToolStripMenuItem, "addToVirtualNotebookToolStripMenuItem");
            // 
            // uploadContextToolStripMenuItem
            // 
            this.uploadContextToolStripMenuItem.Name = "uploadContextToolStripMenuItem";
            resources.ApplyResources(this.uploadContextToolStripMenuItem, "uploadContextToolStripMenuItem");
            // 
            // deletePagesToolStripMenuItem
            // 
            resources.ApplyResources(this.deletePagesToolStripMenuItem, "deletePagesToolStripMenuItem");
            this.deletePagesToolStripMenuItem.Name = "deletePagesToolStripMenuItem";
            // 
            // rotatePageToolStripMenuItem
            // 
            this.rotatePageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.right90DegreesToolStripMenuItem,
            this.left90DegreesToolStripMenuItem,
            this.degreesToolStripMenuItem});
            resources.ApplyResources(this.rotatePageToolStripMenuItem, "rotatePageToolStripMenuItem");
            this.rotatePageToolStripMenuItem.Name = "rotatePageToolStripMenuItem";
            // 
            // right90DegreesToolStripMenuItem
            // 
            this.right90DegreesToolStripMenuItem.Name = "right90DegreesToolStripMenuItem";
            resources.ApplyResources(this.right90DegreesToolStripMenuItem, "right90DegreesToolStripMenuItem");
            this.right90DegreesToolStripMenuItem.Tag = "90";
            this.right90DegreesToolStripMenuItem.Click += new System.EventHandler(this.RotatePageToolStripMenuItem_Click);
            // 
            // left90DegreesToolStripMenuItem
            // 
            this.left90DegreesToolStripMenuItem.Name = "left90DegreesToolStripMenuItem";
            resources.ApplyResources(this.left90DegreesToolStripMenuItem, "left90DegreesToolStripMenuItem");
            this.left90DegreesToolStripMenuItem.Tag = "270";
            this.left90DegreesToolStripMenuItem.Click += new System.EventHandler(this.RotatePageToolStripMenuItem_Click);
            // 
            // degreesToolStripMenuItem
            // 
            this.degreesToolStripMenuItem.Name = "degreesToolStripMenuItem";
            resources.ApplyResources(this.degreesToolStripMenuItem, "degreesToolStripMenuItem");
            this.degreesToolStripMenuItem.Tag = "180";
            this.degreesToolStripMenuItem.Click += new System.EventHandler(this.RotatePageToolStripMenuItem_Click);
            // 
            // exportPagesToolStripMenuItem
            // 
            this.exportPagesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toPDFToolStripMenuItem,
            this.toSVGToolStripMenuItem,
            this.toCToolStripMenuItem,
            this.toImageToolStripMenuItem,
            this.toMicrosoftOneNoteToolStripMenuItem});
            this.exportPagesToolStripMenuItem.Name = "exportPagesToolStripMenuItem";
            resources.ApplyResources(this.exportPagesToolStripMenuItem, "exportPagesToolStripMenuItem");
            // 
            // toPDFToolStripMenuItem
            // 
            this.toPDFToolStripMenuItem.Name = "toPDFToolStripMenuItem";
            resources.ApplyResources(this.toPDFToolStripMenuItem, "toPDFToolStripMenuItem");
            // 
            // toSVGToolStripMenuItem
            // 
            this.toSVGToolStripMenuItem.Name = "toSVGToolStripMenuItem";
            resources.ApplyResources(this.toSVGToolStripMenuItem, "toSVGToolStripMenuItem");
            // 
            // toCToolStripMenuItem
            // 
            resources.ApplyResources(this.toCToolStripMenuItem, "toCToolStripMenuItem");
            this.toCToolStripMenuItem.Name = "toCToolStripMenuItem";
            // 
            // toImageToolStripMenuItem
            // 
            this.toImageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imageWithBackgroundToolStripMenuItem,
            this.imageWithoutBackgroundToolStripMenuItem});
            resources.ApplyResources(this.toImageToolStripMenuItem, "toImageToolStripMenuItem");
            this.toImageToolStripMenuItem.Name = "toImageToolStripMenuItem";
            // 
            // imageWithBackgroundToolStripMenuItem
            // 
            this.imageWithBackgroundToolStripMenuItem.Name = "imageWithBackgroundToolStripMenuItem";
            resources.ApplyResources(this.imageWithBackgroundToolStripMenuItem, "imageWithBackgroundToolStripMenuItem");
            // 
            // imageWithoutBackgroundToolStripMenuItem
            // 
            this.imageWithoutBackgroundToolStripMenuItem.Name = "imageWithoutBackgroundToolStripMenuItem";
            resources.ApplyResources(this.imageWithoutBackgroundToolStripMenuItem, "imageWithoutBackgroundToolStripMenuItem");
            // 
            // toMicrosoftOneNoteToolStripMenuItem
            // 
            resources.ApplyResources(this.toMicrosoftOneNoteToolStripMenuItem, "toMicrosoftOneNoteToolStripMenuItem");
            this.toMicrosoftOneNoteToolStripMenuItem.Name = "toMicrosoftOneNoteToolStripMenuItem";
            // 
            // copyClipboardContextToolStripMenuItem
            // 
            this.copyClipboardContextToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyWithBackgroundContextToolStripMenuItem,
            this.copyWithoutBackgroundContextToolStripMenuItem});
            resources.ApplyResources(this.copyClipboardContextToolStripMenuItem, "copyClipboardContextToolStripMenuItem");
            this.copyClipboardContextToolStripMenuItem.Name = "copyClipboardContextToolStripMenuItem";
            // 
            // copyWithBackgroundContextToolStripMenuItem
            // 
            this.copyWithBackgroundContextToolStripMenuItem.Name = "copyWithBackgroundContextToolStripMenuItem";
            resources.ApplyResources(this.copyWithBackgroundContextToolStripMenuItem, "copyWithBackgroundContextToolStripMenuItem");
            this.copyWithBackgroundContextToolStripMenuItem.Tag = true;
            // 
            // copyWithoutBackgroundContextToolStripMenuItem
            // 
            this.copyWithoutBackgroundContextToolStripMenuItem.Name = "copyWithoutBackgroundContextToolStripMenuItem";
            resources.ApplyResources(this.copyWithoutBackgroundContextToolStripMenuItem, "copyWithoutBackgroundContextToolStripMenuItem");
            this.copyWithoutBackgroundContextToolStripMenuItem.Tag = false;
            // 
            // convertToTextToolStripMenuItem
            // 
            this.convertToTextToolStripMenuItem.Name = "convertToTextToolStripMenuItem";
            resources.ApplyResources(this.convertToTextToolStripMenuItem, "convertToTextToolStripMenuItem");
            // 
            // pnlEmptyBackground
            // 
            this.pnlEmptyBackground.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.pnlEmptyBackground.Controls.Add(this.lblBackgroundMessage);
            resources.ApplyResources(this.pnlEmptyBackground, "pnlEmptyBackground");
            this.pnlEmptyBackground.Name = "pnlEmptyBackground";
            // 
            // lblBackgroundMessage
            // 
            this.lblBackgroundMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.lblBackgroundMessage, "lblBackgroundMessage");
            this.lblBackgroundMessage.ForeColor = System.Drawing.Color.Black;
            this.lblBackgroundMessage.Name = "lblBackgroundMessage";
            // 
            // NotebookViewPanel
            // 
            this.NotebookViewPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.NotebookViewPanel, "NotebookViewPanel");
            this.NotebookViewPanel.Controls.Add(this.PageControlPanel, 0, 0);
            this.NotebookViewPanel.Controls.Add(this.NotebookThumbnailList, 0, 1);
            this.NotebookViewPanel.Name = "NotebookViewPanel";
            // 
            // PageControlPanel
            // 
            this.PageControlPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.PageControlPanel.BaseColor = System.Drawing.Color.Transparent;
            this.PageControlPanel.BorderTop = false;
            this.PageControlPanel.BorderTopColor = System.Drawing.Color.WhiteSmoke;
            this.PageControlPanel.Controls.Add(this.thumbnailNavBar);
            this.PageControlPanel.CornerRadius = 0;
            resources.ApplyResources(this.PageControlPanel, "PageControlPanel");
            this.PageControlPanel.Name = "PageControlPanel";
            // 
            // thumbnailNavBar
            // 
            resources.ApplyResources(this.thumbnailNavBar, "thumbnailNavBar");
            this.thumbnailNavBar.BackColor = System.Drawing.Color.Transparent;
            this.thumbnailNavBar.CurrentPage = -1;
            this.thumbnailNavBar.ForeColor = System.Drawing.Color.Black;
            this.thumbnailNavBar.MaximumPages = 0;
            this.thumbnailNavBar.MaximumZoom = 2;
            this.thumbnailNavBar.MinimumZoom = 0;
            this.thumbnailNavBar.Name = "thumbnailNavBar";
            this.thumbnailNavBar.NotebookIcon = null;
            this.thumbnailNavBar.NotebookName = "notebook";
            this.thumbnailNavBar.ZoomAmount = 0;
            // 
            // NotebookThumbnailList
            // 
            resources.ApplyResources(this.NotebookThumbnailList, "NotebookThumbnailList");
            this.NotebookThumbnailList.AllowDrop = true;
            this.NotebookThumbnailList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.NotebookThumbnailList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.NotebookThumbnailList.ContextMenuStrip = this.ThumbnailContextMenu;
            this.NotebookThumbnailList.EmptyStackImageKey = null;
            this.NotebookThumbnailList.GridLines = true;
            this.NotebookThumbnailList.HideSelection = false;
            this.NotebookThumbnailList.ImageBorderColor = System.Drawing.Color.LightGray;
            this.NotebookThumbnailList.ImageContainerList = this.NotebookPageBackgrounds.SmallImages;
            this.NotebookThumbnailList.ImageSize = 98;
            this.NotebookThumbnailList.ItemSpacing = new System.Drawing.Size(5, 30);
            this.NotebookThumbnailList.LabelEdit = true;
            this.NotebookThumbnailList.Name = "NotebookThumbnailList";
            this.NotebookThumbnailList.OwnerDraw = true;
            this.NotebookViewPanel.SetRowSpan(this.NotebookThumbnailList, 2);
            this.NotebookThumbnailList.SelectBorderSize = 8;
            this.NotebookThumbnailList.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(186)))), ((int)(((byte)(206)))));
            this.NotebookThumbnailList.ShowFocusRectangle = false;
            this.NotebookThumbnailList.ShowGroups = false;
            this.NotebookThumbnailList.TileSize = new System.Drawing.Size(1, 1);
            this.NotebookThumbnailList.UseCompatibleStateImageBehavior = false;
            this.NotebookThumbnailList.ItemActivate += new System.EventHandler(this.NotebookThumbnailList_ItemActivate);
            this.NotebookThumbnailList.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.NotebookThumbnailList_ItemMouseHover);
            this.NotebookThumbnailList.DragDrop += new System.Windows.Forms.DragEventHandler(this.NotebookThumbnailList_DragDrop);
            this.NotebookThumbnailList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NotebookThumbnailList_MouseMove);
            this.NotebookThumbnailList.DragEnter += new System.Windows.Forms.DragEventHandler(this.NotebookThumbnailList_DragEnter);
            this.NotebookThumbnailList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NotebookThumbnailList_KeyUp);
            this.NotebookThumbnailList.DragLeave += new System.EventHandler(this.NotebookThumbnailList_DragLeave);
            this.NotebookThumbnailList.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.NotebookThumbnailList_GiveFeedback);
            this.NotebookThumbnailList.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.NotebookThumbnailList_BeforeLabelEdit);
            this.NotebookThumbnailList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NotebookThumbnailList_KeyDown);
            this.NotebookThumbnailList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.NotebookThumbnailList_ItemDrag);
            this.NotebookThumbnailList.DragOver += new System.Windows.Forms.DragEventHandler(this.NotebookThumbnailList_DragOver);
            // 
            // lsAudioBar1
            // 
            this.lsAudioBar1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lsAudioBar1, "lsAudioBar1");
            this.lsAudioBar1.ForeColor = System.Drawing.Color.Black;
            this.lsAudioBar1.MinimumSize = new System.Drawing.Size(500, 40);
            this.lsAudioBar1.Name = "lsAudioBar1";
            // 
            // BaseLayoutPanel
            // 
            this.BaseLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.BaseLayoutPanel, "BaseLayoutPanel");
            this.BaseLayoutPanel.Controls.Add(this.pnlToolbar, 0, 0);
            this.BaseLayoutPanel.Controls.Add(this.splitContainerMain, 0, 2);
            this.BaseLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.BaseLayoutPanel.Name = "BaseLayoutPanel";
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.pnlToolbar.Controls.Add(this.btnUploadSession);
            this.pnlToolbar.Controls.Add(this.ConvertToTextBtn);
            this.pnlToolbar.Controls.Add(this.btnUploadPages);
            this.pnlToolbar.Controls.Add(this.txtSearchControl);
            resources.ApplyResources(this.pnlToolbar, "pnlToolbar");
            this.pnlToolbar.Name = "pnlToolbar";
            // 
            // btnUploadSession
            // 
            this.btnUploadSession.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnUploadSession.BackColor = System.Drawing.Color.White;
            this.btnUploadSession.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnUploadSession.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnUploadSession.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnUploadSession.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            resources.ApplyResources(this.btnUploadSession, "btnUploadSession");
            this.btnUploadSession.CornerRadius = 0;
            this.btnUploadSession.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnUploadSession.ForeColor = System.Drawing.Color.Black;
            this.btnUploadSession.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnUploadSession.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnUploadSession.HasBorder = true;
            this.btnUploadSession.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnUploadSession.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnUploadSession.HoverGlassEffect.DrawNormalGlass = true;
            this.btnUploadSession.HoverGlassEffect.DrawSquareGlass = false;
            this.btnUploadSession.HoverGlassEffect.GlassAlphaEnd = ((byte)(85));
            this.btnUploadSession.HoverGlassEffect.GlassAlphaStart = ((byte)(255));
            this.btnUploadSession.Name = "btnUploadSession";
            this.btnUploadSession.NormalGlassEffect.DrawNormalGlass = true;
            this.btnUploadSession.NormalGlassEffect.DrawSquareGlass = false;
            this.btnUploadSession.NormalGlassEffect.GlassAlphaStart = ((byte)(150));
            this.btnUploadSession.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnUploadSession.PressedGlassEffect.DrawNormalGlass = true;
            this.btnUploadSession.PressedGlassEffect.DrawSquareGlass = false;
            this.btnUploadSession.PressedGlassEffect.GlassAlphaStart = ((byte)(150));
            this.btnUploadSession.TextOffset = new System.Drawing.Point(0, 0);
            // 
            // ConvertToTextBtn
            // 
            this.ConvertToTextBtn.BackColor = System.Drawing.Color.White;
            this.ConvertToTextBtn.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.ConvertToTextBtn.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.ConvertToTextBtn.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.ConvertToTextBtn.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            resources.ApplyResources(this.ConvertToTextBtn, "ConvertToTextBtn");
            this.ConvertToTextBtn.CornerRadius = 0;
            this.ConvertToTextBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ConvertToTextBtn.ForeColor = System.Drawing.Color.Black;
            this.ConvertToTextBtn.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.BottomFlip;
            this.ConvertToTextBtn.HasBorder = true;
            this.ConvertToTextBtn.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.ConvertToTextBtn.HoverGlassEffect.DrawNormalGlass = true;
            this.ConvertToTextBtn.HoverGlassEffect.DrawSquareGlass = false;
            this.ConvertToTextBtn.HoverGlassEffect.GlassAlphaStart = ((byte)(150));
            this.ConvertToTextBtn.ImageAnimate = false;
            this.ConvertToTextBtn.Name = "ConvertToTextBtn";
            this.ConvertToTextBtn.NormalGlassEffect.DrawNormalGlass = true;
            this.ConvertToTextBtn.NormalGlassEffect.DrawSquareGlass = false;
            this.ConvertToTextBtn.NormalGlassEffect.GlassAlphaStart = ((byte)(150));
            this.ConvertToTextBtn.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.ConvertToTextBtn.PressedGlassEffect.DrawNormalGlass = true;
            this.ConvertToTextBtn.PressedGlassEffect.DrawSquareGlass = false;
            this.ConvertToTextBtn.PressedGlassEffect.GlassAlphaStart = ((byte)(150));
            this.ConvertToTextBtn.TextOffset = new System.Drawing.Point(0, 0);
            // 
            // btnUploadPages
            // 
            this.btnUploadPages.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnUploadPages.BackColor = System.Drawing.Color.White;
            this.btnUploadPages.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnUploadPages.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnUploadPages.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnUploadPages.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            resources.ApplyResources(this.btnUploadPages, "btnUploadPages");
            this.btnUploadPages.CornerRadius = 0;
            this.btnUploadPages.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnUploadPages.ForeColor = System.Drawing.Color.Black;
            this.btnUploadPages.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnUploadPages.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnUploadPages.HasBorder = true;
            this.btnUploadPages.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnUploadPages.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnUploadPages.HoverGlassEffect.DrawNormalGlass = true;
            this.btnUploadPages.HoverGlassEffect.DrawSquareGlass = false;
            this.btnUploadPages.HoverGlassEffect.GlassAlphaEnd = ((byte)(85));
            this.btnUploadPages.HoverGlassEffect.GlassAlphaStart = ((byte)(255));
            this.btnUploadPages.Name = "btnUploadPages";
            this.btnUploadPages.NormalGlassEffect.DrawNormalGlass = true;
            this.btnUploadPages.NormalGlassEffect.DrawSquareGlass = false;
            this.btnUploadPages.NormalGlassEffect.GlassAlphaStart = ((byte)(150));
            this.btnUploadPages.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnUploadPages.PressedGlassEffect.DrawNormalGlass = true;
            this.btnUploadPages.PressedGlassEffect.DrawSquareGlass = false;
            this.btnUploadPages.PressedGlassEffect.GlassAlphaStart = ((byte)(150));
            this.btnUploadPages.TextOffset = new System.Drawing.Point(0, 0);
            // 
            // txtSearchControl
            // 
            resources.ApplyResources(this.txtSearchControl, "txtSearchControl");
            this.txtSearchControl.BackColor = System.Drawing.Color.Transparent;
            this.txtSearchControl.BorderColor = System.Drawing.Color.Gray;
            this.txtSearchControl.ButtonImage = ((System.Drawing.Image)(resources.GetObject("txtSearchControl.ButtonImage")));
            this.txtSearchControl.DisabledButtonImage = ((System.Drawing.Image)(resources.GetObject("txtSearchControl.DisabledButtonImage")));
            this.txtSearchControl.GhostText = com.Quabenor.Desktop.Resources.Strings.Strings.APPMGR_COLUMN_STATUS_LOCALONLY;
            this.txtSearchControl.ImageButtonEnabled = true;
            this.txtSearchControl.Name = "txtSearchControl";
            this.txtSearchControl.TextBox.BackColor = System.Drawing.Color.White;
            this.txtSearchControl.TextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearchControl.TextBox.Name = "txtInternal";
            this.toolTip1.SetToolTip(this.txtSearchControl, resources.GetString("txtSearchControl.ToolTip"));
            this.txtSearchControl.ImageMouseClick += new System.Windows.Forms.MouseEventHandler(this.txtSearchControl_ImageMouseClick);
            this.txtSearchControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchControl_KeyDown);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.collapsibleListView1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // collapsibleListView1
            // 
            this.collapsibleListView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.collapsibleListView1, "collapsibleListView1");
            this.collapsibleListView1.AllowDrop = true;
            this.collapsibleListView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.collapsibleListView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.collapsibleListView1.ContextMenuStrip = this.LibraryMenu;
            this.collapsibleListView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("collapsibleListView1.Groups", ""),
            new System.Windows.Forms.ListViewGroup("collapsibleListView1.Groups1", ""),
            new System.Windows.Forms.ListViewGroup("collapsibleListView1.Groups2", "")});
            this.collapsibleListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.collapsibleListView1.HideSelection = false;
            this.collapsibleListView1.LabelEdit = true;
            this.collapsibleListView1.MultiSelect = false;
            this.collapsibleListView1.Name = "collapsibleListView1";
            this.collapsibleListView1.OwnerDraw = true;
            this.collapsibleListView1.SmallImageList = this.NotebookLibraryThumbs;
            this.collapsibleListView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.collapsibleListView1.TileSize = new System.Drawing.Size(50, 50);
            this.collapsibleListView1.UseCompatibleStateImageBehavior = false;
            this.collapsibleListView1.View = System.Windows.Forms.View.SmallIcon;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.desktopListView1);
            this.tabPage2.Controls.Add(this.panel1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // desktopListView1
            // 
            this.desktopListView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.desktopListView1, "desktopListView1");
            this.desktopListView1.AllowDrop = true;
            this.desktopListView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.desktopListView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.desktopListView1.ContextMenuStrip = this.LibraryMenu;
            this.desktopListView1.EmptyStackImageKey = null;
            this.desktopListView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("desktopListView1.Groups", ""),
            new System.Windows.Forms.ListViewGroup("desktopListView1.Groups1", ""),
            new System.Windows.Forms.ListViewGroup("desktopListView1.Groups2", "")});
            this.desktopListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.desktopListView1.HideSelection = false;
            this.desktopListView1.ImageBorderColor = System.Drawing.Color.Black;
            this.desktopListView1.ImageContainerList = null;
            this.desktopListView1.ImageSize = 190;
            this.desktopListView1.ItemSpacing = new System.Drawing.Size(2, 30);
            this.desktopListView1.MultiSelect = false;
            this.desktopListView1.Name = "desktopListView1";
            this.desktopListView1.OwnerDraw = true;
            this.desktopListView1.SelectBorderSize = 8;
            this.desktopListView1.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(186)))), ((int)(((byte)(206)))));
            this.desktopListView1.ShowFocusRectangle = false;
            this.desktopListView1.SmallImageList = this.NotebookLibraryThumbs;
            this.desktopListView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.desktopListView1.TileSize = new System.Drawing.Size(50, 50);
            this.desktopListView1.UseCompatibleStateImageBehavior = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label10);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(141)))));
            this.label1.Name = "label1";
            this.label1.UseMnemonic = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(141)))));
            this.label4.Name = "label4";
            this.label4.UseMnemonic = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            this.label7.AutoEllipsis = true;
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(141)))));
            this.label7.Name = "label7";
            this.label7.UseMnemonic = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            this.label9.AutoEllipsis = true;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(141)))));
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            this.label9.UseMnemonic = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.listView1);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listView1.BackColor = System.Drawing.Color.White;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("listView1.Groups", "")});
            this.listView1.LargeImageList = this.NotebookLibraryThumbs;
            this.listView1.Name = "listView1";
            this.listView1.SmallImageList = this.NotebookLibraryThumbs;
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.TileSize = new System.Drawing.Size(178, 50);
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Tile;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.listView2);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // listView2
            // 
            this.listView2.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.listView2, "listView2");
            this.listView2.BackColor = System.Drawing.Color.White;
            this.listView2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView2.ContextMenuStrip = this.FavoritesMenu;
            this.listView2.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            new System.Windows.Forms.ListViewGroup("listView2.Groups", "")});
            this.listView2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView2.LargeImageList = this.NotebookLibraryThumbs;
            this.listView2.Name = "listView2";
            this.listView2.SmallImageList = this.NotebookLibraryThumbs;
            this.listView2.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView2.TileSize = new System.Drawing.Size(200, 50);
            this.listView2.UseCompatibleStateImageBehavior = false;
            this.listView2.View = System.Windows.Forms.View.SmallIcon;
            // 
            // NotebookThumbToolTip
            // 
            this.NotebookThumbToolTip.AutomaticDelay = 0;
            this.NotebookThumbToolTip.AutoPopDelay = 0;
            this.NotebookThumbToolTip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.NotebookThumbToolTip.ForeColor = System.Drawing.Color.Black;
            this.NotebookThumbToolTip.InitialDelay = 2000;
            this.NotebookThumbToolTip.IsBalloon = true;
            this.NotebookThumbToolTip.ReshowDelay = 0;
            // 
            // tabSessionContextMenu
            // 
            this.tabSessionContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addPagesToCustomFromTabSessionToolStripMenuItem1});
            this.tabSessionContextMenu.Name = "tabSessionContextMenu";
            resources.ApplyResources(this.tabSessionContextMenu, "tabSessionContextMenu");
            // 
            // addPagesToCustomFromTabSessionToolStripMenuItem1
            // 
            this.addPagesToCustomFromTabSessionToolStripMenuItem1.Name = "addPagesToCustomFromTabSessionToolStripMenuItem1";
            resources.ApplyResources(this.addPagesToCustomFromTabSessionToolStripMenuItem1, "addPagesToCustomFromTabSessionToolStripMenuItem1");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(253)))), ((int)(((byte)(255)))));
            this.ControlBox = false;
            this.Controls.Add(this.BaseLayoutPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NotebookAndPageForm";
            this.ShowIcon = false;
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.TabAndNotebookPageSplitter.Panel1.ResumeLayout(false);
            this.TabAndNotebookPageSplitter.Panel2.ResumeLayout(false);
            this.TabAndNotebookPageSplitter.ResumeLayout(false);
            this.NotebookListTabs.ResumeLayout(false);
            this.tabLibrary.ResumeLayout(false);
            this.LibraryMenu.ResumeLayout(false);
            this.tabSearch.ResumeLayout(false);
            this.tabSearchContextMenu.ResumeLayout(false);
            this.pnlSearchInformation.ResumeLayout(false);
            this.pnlSearchInformation.PerformLayout();
            this.tabSession.ResumeLayout(false);
            this.pnlSessionTabTop.ResumeLayout(false);
            this.tabHistory.ResumeLayout(false);
            this.tabFavorites.ResumeLayout(false);
            this.FavoritesMenu.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.NotebookView.ResumeLayout(false);
            this.PageViewPanel.ResumeLayout(false);
            this.vistaPanel1.ResumeLayout(false);
            this.ThumbnailContextMenu.ResumeLayout(false);
            this.pnlEmptyBackground.ResumeLayout(false);
            this.NotebookViewPanel.ResumeLayout(false);
            this.PageControlPanel.ResumeLayout(false);
            this.BaseLayoutPanel.ResumeLayout(false);
            this.pnlToolbar.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabSessionContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private const string _loggerPageViewCategory = "PAGEVIEW";
        internal const string LoggerSearchCategory = "SEARCH";
        private readonly DesktopThumbnailViewer _desktopThumbnailViewer;
        internal readonly CurrentView CurrentViewManager;
        private readonly NotebookTabManager _notebookTabManager;
        private readonly DragAndDropManager _dragAndDropManager;
        internal readonly CommandController _commandController;
        private readonly Exporters _exporters;
        internal Services.PaperReplayAnimator PaperReplayAnimator;
        private ListViewGroup _notebookActiveLibraryGroup;
        internal ListViewGroup NotebookArchiveGroup;
        internal ListViewGroup NotebookVirtualGroup;
        internal ListViewGroup HistoryGroup;
        internal ListViewGroup FavoritesGroup;
        private ListViewItem _lastBuildTooltipItem;
        private bool _reOrdering;
        private bool _initialized;
        private bool _unInit;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ContextMenuStrip LibraryMenu;
        internal System.Windows.Forms.ImageList NotebookLibraryThumbs;
        internal System.Windows.Forms.ContextMenuStrip tabSearchContextMenu;
        internal System.Windows.Forms.ContextMenuStrip FavoritesMenu;
        internal System.Windows.Forms.ContextMenuStrip ThumbnailContextMenu;
        internal com.Quabenor.Desktop.CustomControls.DesktopNotebookImageContainer NotebookPageBackgrounds;
        internal System.Windows.Forms.ToolTip toolTip1;
        internal System.Windows.Forms.ToolTip NotebookThumbToolTip;
        internal System.Windows.Forms.ContextMenuStrip tabSessionContextMenu;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal System.Windows.Forms.SplitContainer splitContainerMain;
        internal System.Windows.Forms.SplitContainer TabAndNotebookPageSplitter;
        internal com.Quabenor.Common.Controls.UI.DesktopTabControl NotebookListTabs;
        internal System.Windows.Forms.TabPage tabLibrary;
        internal com.Quabenor.Common.Controls.UI.CollapsibleListView NotebookLibraryList;
        internal System.Windows.Forms.ToolStripMenuItem addToFavoritesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem RenameNotebookContextMenuToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem archiveNotebookContextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem deleteNotebookToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem backupNotebookToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem customNotebooksToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem CreateCustomNotebookMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem addPagesToToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem collapseAllNotebooksToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem expandAllNotebooksToolStripMenuItem;
        internal System.Windows.Forms.TabPage tabSearch;
        internal com.Quabenor.Desktop.CustomControls.PageViewTabs.SearchTab searchResultsTab;
        internal System.Windows.Forms.ToolStripMenuItem addPagesToCustomFromTabSearchToolStripMenuItem1;
        internal System.Windows.Forms.Panel pnlSearchInformation;
        internal System.Windows.Forms.Button btnSearchClose;
        internal System.Windows.Forms.Label lblPagesValue;
        internal System.Windows.Forms.Label label5;
        internal System.Windows.Forms.Label lblResultsValue;
        internal System.Windows.Forms.Label label3;
        internal System.Windows.Forms.Label lblSearchParamsValue;
        internal System.Windows.Forms.Label lblSearchParams;
        internal System.Windows.Forms.Label lblSearchTermValue;
        internal System.Windows.Forms.Label lblSearchTerm;
        internal System.Windows.Forms.TabPage tabSession;
        internal com.Quabenor.Desktop.CustomControls.PageViewTabs.NotebookViewSessionTab SessionResultsList;
        internal System.Windows.Forms.Panel pnlSessionTabTop;
        internal System.Windows.Forms.Button btnCloseSession;
        internal System.Windows.Forms.TabPage tabHistory;
        internal System.Windows.Forms.ListView HistoryList;
        internal System.Windows.Forms.ColumnHeader columnHeader1;
        internal System.Windows.Forms.ColumnHeader columnHeader2;
        internal System.Windows.Forms.ColumnHeader columnHeader3;
        internal System.Windows.Forms.TabPage tabFavorites;
        internal System.Windows.Forms.ListView FavoritesList;
        internal System.Windows.Forms.ToolStripMenuItem removeFromFavoritesToolStripMenuItem;
        internal System.Windows.Forms.SplitContainer splitContainer1;
        internal System.Windows.Forms.Panel NotebookView;
        internal System.Windows.Forms.TableLayoutPanel PageViewPanel;
        internal com.Quabenor.Common.Controls.UI.VistaPanel vistaPanel1;
        internal com.Quabenor.Desktop.CustomControls.DesktopNavigationBar singlePageNavBar;
        internal com.Quabenor.Desktop.CustomControls.DesktopPageViewer PageViewer;
        internal System.Windows.Forms.ToolStripMenuItem printContexttoolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem viewPageSourceToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem addToVirtualNotebookToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem uploadContextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem deletePagesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem rotatePageToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem right90DegreesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem left90DegreesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem degreesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem exportPagesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toPDFToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toSVGToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toCToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toImageToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem imageWithBackgroundToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem imageWithoutBackgroundToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem toMicrosoftOneNoteToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem copyClipboardContextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem copyWithBackgroundContextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem copyWithoutBackgroundContextToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem convertToTextToolStripMenuItem;
        internal System.Windows.Forms.Panel pnlEmptyBackground;
        internal System.Windows.Forms.Label lblBackgroundMessage;
        internal System.Windows.Forms.TableLayoutPanel NotebookViewPanel;
        internal com.Quabenor.Common.Controls.UI.VistaPanel PageControlPanel;
        internal com.Quabenor.Desktop.CustomControls.DesktopNavigationBar thumbnailNavBar;
        internal com.Quabenor.Common.Controls.UI.DesktopListView NotebookThumbnailList;
        internal com.Quabenor.Desktop.CustomControls.LSAudioBar lsAudioBar1;
        internal System.Windows.Forms.TableLayoutPanel BaseLayoutPanel;
        internal System.Windows.Forms.Panel pnlToolbar;
        internal com.Quabenor.Common.Controls.UI.VistaGlowButton btnUploadSession;
        internal com.Quabenor.Common.Controls.UI.VistaImageButton ConvertToTextBtn;
        internal com.Quabenor.Common.Controls.UI.VistaGlowButton btnUploadPages;
        internal com.Quabenor.Common.Controls.UI.TextBoxWithButton txtSearchControl;
        internal System.Windows.Forms.TabPage tabPage1;
        internal com.Quabenor.Common.Controls.UI.CollapsibleListView collapsibleListView1;
        internal System.Windows.Forms.TabPage tabPage2;
        internal com.Quabenor.Common.Controls.UI.DesktopListView desktopListView1;
        internal System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Label label2;
        internal System.Windows.Forms.Label label4;
        internal System.Windows.Forms.Label label6;
        internal System.Windows.Forms.Label label7;
        internal System.Windows.Forms.Label label8;
        internal System.Windows.Forms.Label label9;
        internal System.Windows.Forms.Label label10;
        internal System.Windows.Forms.TabPage tabPage3;
        internal System.Windows.Forms.ListView listView1;
        internal System.Windows.Forms.ColumnHeader columnHeader4;
        internal System.Windows.Forms.ColumnHeader columnHeader5;
        internal System.Windows.Forms.ColumnHeader columnHeader6;
        internal System.Windows.Forms.TabPage tabPage4;
        internal System.Windows.Forms.ListView listView2;
        internal System.Windows.Forms.ToolStripMenuItem addPagesToCustomFromTabSessionToolStripMenuItem1;
    }
}
