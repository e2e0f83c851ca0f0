namespace com.Quabenor.Desktop.Controllers.Commands
{
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    using com.Quabenor.Desktop.Utilities.Commands;
    using com.Quabenor.Desktop.Utilities.FileSystem;

    using FilePaths = com.Quabenor.Desktop.Utilities.FileSystem.Paths;

    /// <summary>
    /// Command which invokes the current debug log viewer.
    /// </summary>
    public class DebugShowLog : WindowsCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Represents the unique name of this command.
        /// </summary>
        public const string CommandName = "DebugShowLog";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugShowLog"/> class.
        /// </summary>
        /// <param name="controls">
        /// List of controls attached to this command.
        /// </param>
        public DebugShowLog(object[] controls)
            : base(CommandName, controls)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluates this instance and returns whether it can be executed.
        /// </summary>
        /// <returns>
        /// True, always.
        /// </returns>
        public override bool CalculateCanExecute()
        {
            // The log can be opened at any time, so this command never depends on selection or
            // application state.
            return true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// shows the debug log.
        /// </summary>
        /// <param name="param">
        /// Not used.
        /// </param>
        /// <returns>
        /// null.
        /// </returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The viewer is looked for only in the folder of the running executable, not on the
            // search path.
            string logViewExe = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "LogView.exe");

            // Whether LogView.exe exists decides which program opens the log; both branches pass
            // the same Application.log path from the Logs folder.
            if (File.Exists(logViewExe))
            {
                Process.Start("logview.exe", Path.Combine(FilePaths.GetFolder(FilePaths.SpecialFolder.Logs), "Application.log"));    
            }
            else
            {
                // Without the viewer, Notepad is used so the log can still be read.
                Process.Start("notepad", Path.Combine(FilePaths.GetFolder(FilePaths.SpecialFolder.Logs), "Application.log"));    
            }
            
            // There is no result for callers; the started process is not tracked or waited on.
            return null;
        }
        #endregion
    }
}
