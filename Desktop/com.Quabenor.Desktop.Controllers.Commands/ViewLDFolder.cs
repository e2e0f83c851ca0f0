/*
 * Opens the user's notebooks folder with Process.Start, which lets the shell open the folder path
 * in the system file browser. The command is always executable and returns nothing.
 */
using System;
using System.Diagnostics;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    #region CommandName Description
    /// <summary commandName="VIEWLDFOLDER">
    /// Description:
    /// Open the user's notebook folder.
    /// </summary>
    #endregion
    class ViewLDFolder : WindowsCommand
    {
        #region Documentation
        /// <summary commandName="VIEWLDFOLDER"/>
        #endregion
        public const string CommandName = "VIEWLDFOLDER";

        public ViewLDFolder(System.Object[] controls)
            : base(CommandName, controls)
        {
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Process.Start with a directory path hands it to the shell rather than running a
            // program.
            Process.Start(Paths.GetFolder(Paths.SpecialFolder.Notebooks));
            return null;
        }

        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
