using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.CustomControls.DataControls;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// The recordings (Paper Replay sessions) view: the sessions grid and its context menu of session commands.
    /// </summary>
    public class RecordingsForm : BaseViewForm
    {
        public delegate void SelectedRecordingsChangedEvent(List<long> selectedSessionIDs);

        public event SelectedRecordingsChangedEvent SelectedRecordingsChanged;

        internal readonly ContextMenuStrip gridViewContextMenu = new ContextMenuStrip();
        internal readonly CommandController _commandController;
        private readonly RecordingsGridView _gridView = new RecordingsGridView { Dock = DockStyle.Fill };

        public RecordingsForm(MainForm mainForm)
        {
            Main_Form = mainForm;
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(_gridView);
            _commandController = new CommandController(this);
        }

        public override void Initialize()
        {
            _gridView.Initialize(this);
            _gridView.InitData();
            _gridView.SelectItems(new List<long> { PenSelectorService.GetSelectedPenDatabaseID() });
            _gridView.SelectionChanged += GridView_SelectionChanged;
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
        }

        public override void Uninitialize()
        {
            PenSelectorService.SelectedPenChanged -= PenSelectorService_SelectedPenChanged;
            _gridView.SelectionChanged -= GridView_SelectionChanged;
            _gridView.Uninitialize();
        }

        private void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            if (e.PenModel != null)
            {
                _gridView.SelectItems(new List<long> { e.PenModel.ID });
            }
        }

        internal void RenameSelectedSession()
        {
            _gridView.RenameSelectedSession();
        }

        private void GridView_SelectionChanged(object sender, EventArgs e)
        {
            if (SelectedRecordingsChanged != null)
            {
                SelectedRecordingsChanged(new List<long>(_gridView.SelectedSessionIDs));
            }
        }

        internal class CommandController
        {
            public readonly CommandInvoker Commands = new CommandInvoker();

            public CommandController(RecordingsForm form)
            {
                Add(form, Strings.SESSION_CONTEXT_PLAYRECORDING, menu => new PlaySession(menu, form));
                Add(form, Strings.SESSION_CONTEXT_RENAMERECORDING, menu => new RenameSession(menu, form));
                Add(form, Strings.SESSION_CONTEXT_EXPORTRECORDING, menu => new ExportSession(menu, form));
                Add(form, Strings.SESSION_CONTEXT_UPLOAD_RECORDING, menu => new UploadSession(menu, form));
                Add(form, Strings.SESSION_CONTEXT_DELETE_RECORDING_FROM_PEN, menu => new RemoveRecordingFromPen(menu, form));
                Add(form, Strings.SESSION_CONTEXT_DELETE_RECORDING_FROM_LD, menu => new RemoveRecordingFromLD(menu, form));
                Add(form, Strings.SESSION_CONTEXT_VIEW_PAGES, menu => new ViewSessionInPageViewer(menu, form),
                    () => new ViewSessionInPageViewer.ViewSessionInPageViewerEventArgs(form._gridView.SelectedSessionIDs[0]));
            }

            // args, where given, makes the arguments the command is executed with in place of the menu item's
            private void Add(RecordingsForm form, string text, Func<object[], WindowsCommand> create, Func<EventArgs> args = null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(text);
                WindowsCommand command = Commands.AddCommand(create(new object[] { item }));
                item.Click += (sender, e) => command.ExecuteEvent(sender, args == null ? e : args());
                form.gridViewContextMenu.Items.Add(item);
            }

            public object ExecuteCommand(string commandName, WindowsCommandArguments args)
            {
                return Commands.Execute(commandName, args);
            }
        }
    }
}
