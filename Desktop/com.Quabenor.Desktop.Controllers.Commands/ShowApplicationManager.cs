/*
 * Command that opens the application manager view, passing its command name and the
 * application-manager page metric to the generic view-command base for AppManagerForm.
 */
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ShowApplicationManager : GenericViewCommand<AppManagerForm>
    {
        public const string CommandName = "ShowApplicationManager";

        public ShowApplicationManager(object[] controls)
            : base(controls, CommandName, MetricsTable.MetricNames.ViewApplicationManagerPage)
        {
        }
    }
}
