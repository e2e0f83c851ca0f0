namespace com.Quabenor.Desktop.Controllers.Commands
{
    using com.Quabenor.Desktop.Utilities.Commands;
    using com.Quabenor.Desktop.Views;

    /// <summary>
    /// Command for exporting selected pages from the notebook interface.
    /// </summary>
    public class ExportPage : BasePageSelectionCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Represents the unique name of this command.
        /// </summary>
        public new const string CommandName = "ExportPage";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPage"/> class.
        /// </summary>
        /// <param name="controls">
        /// An optional array of Control objects that this command works with.
        /// </param>
        /// <param name="nbForm">
        /// The current NotebookAndPage form.
        /// </param>
        public ExportPage(object[] controls, NotebookAndPageForm nbForm)
            : base(CommandName, controls, nbForm)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPage"/> class.
        /// </summary>
        /// <param name="commandName">
        /// The command name.
        /// </param>
        /// <param name="controls">
        /// An optional array of Control objects that this command works with.
        /// </param>
        /// <param name="nbForm">
        /// The current NotebookAndPage form.
        /// </param>
        protected ExportPage(string commandName, object[] controls, NotebookAndPageForm nbForm)
            : base(commandName, controls, nbForm)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Invokes the command; this implementation does nothing.
        /// </summary>
        /// <param name="param">
        /// The command argument.
        /// </param>
        /// <returns>
        /// Returns null.
        /// </returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Returns null without touching the page selection. The protected constructor lets a
            // derived command pass its own name to BasePageSelectionCommand while reusing this
            // class. The public constructor always registers under ExportPage.CommandName, which
            // hides the base CommandName.
            return null;
        }
        #endregion
    }
}
