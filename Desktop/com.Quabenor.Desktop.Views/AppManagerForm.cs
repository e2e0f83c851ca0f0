using System;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.DataControls;
using com.Quabenor.Desktop.Services;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// The smartpen (application) manager view: the applications of the selected pen and of the desktop.
    /// </summary>
    public class AppManagerForm : BaseViewForm
    {
        private readonly ApplicationManagerGridView _gridView = new ApplicationManagerGridView { Dock = DockStyle.Fill };

        public AppManagerForm(MainForm mainForm)
        {
            Main_Form = mainForm;
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(_gridView);
        }

        public override void Initialize()
        {
            _gridView.Initialize();
            _gridView.SelectPen(PenSelectorService.GetSelectedPenDatabaseID());
            _gridView.InitData();
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
        }

        public override void Uninitialize()
        {
            PenSelectorService.SelectedPenChanged -= PenSelectorService_SelectedPenChanged;
            _gridView.Uninitialize();
        }

        private void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            if (e.PenModel != null)
            {
                _gridView.SelectPen(e.PenModel.ID);
            }
        }
    }
}
