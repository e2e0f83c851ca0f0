using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Shows the main form's view of the given form type and counts the view's metric.
    /// </summary>
    public abstract class GenericViewCommand<TForm> : WindowsCommand where TForm : Form
    {
        private readonly MetricsTable.MetricNames _metric;

        protected GenericViewCommand(object[] controls, string commandName, MetricsTable.MetricNames metric)
            : base(commandName, controls)
        {
            _metric = metric;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            MetricsTable.IncrementMetric(_metric, 1);
            return MainForm._viewController.SetView(typeof(TForm));
        }
    }
}
