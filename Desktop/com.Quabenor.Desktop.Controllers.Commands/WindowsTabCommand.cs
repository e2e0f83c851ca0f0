using System;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// A command on the item selected in a list of one of the Notebook and Page form's tabs;
    /// it can execute while that tab is shown and the item selected in its list is a notebook (its Tag the notebook's ID).
    /// </summary>
    public abstract class WindowsTabCommand : WindowsCommand
    {
        protected readonly NotebookAndPageForm NbForm;
        private readonly CollapsibleListView _list;
        private readonly NotebookAndPageForm.TabPages _tab;

        protected WindowsTabCommand(string commandName, object[] controls, NotebookAndPageForm nbForm, CollapsibleListView list,
            NotebookAndPageForm.TabPages tab)
            : base(commandName, controls)
        {
            NbForm = nbForm;
            _list = list;
            _tab = tab;
            _list.SelectedIndexChanged += (s, e) => CanExecute = CalculateCanExecute();
            NbForm.VisibleTabPageChange += p => CanExecute = CalculateCanExecute();
        }

        protected ListViewItem SelectedTabItem
        {
            get { return _list.SelectedItems.Count > 0 ? _list.SelectedItems[0] : null; }
        }

        public override bool CalculateCanExecute()
        {
            return NbForm.GetCurrentViewedTab() == _tab && SelectedTabItem?.Tag is long;
        }
    }
}
