using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;


namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Command for wiping a single user's data from the pen; it currently performs no action.
    /// </summary>
    class WipeUserDataFromPen : WindowsCommand
    {
        /// <summary>
        /// The name of this command; used when raising events so consumers of this class
        /// can determine which command actually raised the event
        /// </summary>
        public const string CommandName = "WIPEUSERDATAFROMPEN";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls">The controls this command is operating on</param>
        public WipeUserDataFromPen(object[] controls)
            : base(CommandName, controls)
        {

        }



        /// <summary>
        /// Returns null, so anything executing this command receives no result object.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            return null;
        }

        /// <summary>
        /// Always reports that the command can run, whatever state its controls are in.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
