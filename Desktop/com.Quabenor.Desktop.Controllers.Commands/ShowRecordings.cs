namespace com.Quabenor.Desktop.Controllers.Commands
{
    using System.Windows.Forms;

    using com.Quabenor.Common.Debugging.Logging;
    using com.Quabenor.Desktop.Database.Tables;
    using com.Quabenor.Desktop.Updates;
    using com.Quabenor.Desktop.Utilities.Commands;
    using com.Quabenor.Desktop.Views;

    using Tables = com.Quabenor.Desktop.Database.Tables;

    /// <summary>
    /// Command for displaying the Recordings form.
    /// </summary>
    public class ShowRecordings : GenericViewCommand<RecordingsForm>
    {
        #region Constants and Fields

        /// <summary>
        ///   Name of the command.
        /// </summary>
        public const string CommandName = "ShowRecordings";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowRecordings"/> class.
        /// </summary>
        /// <param name="controls">
        /// The controls.
        /// </param>
        public ShowRecordings(object[] controls)
            : base(controls, CommandName, Tables.MetricsTable.MetricNames.ViewSessionPage)
        {
        }
        #endregion
    }
}
