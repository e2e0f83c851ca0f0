#region Namespaces

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

#endregion

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Show a PDF help file.  The file will be opened with the program designated in the registry 
    /// for files with this extension.  
    /// </summary>
    public class ViewHelpFile : WindowsCommand
    {
        #region Constants and Data Types

        private const string _CommandName = "ViewPDF";

        #endregion

        #region Private Fields
        
        private MainForm _mainForm;

        #endregion

        //--------------------------------------------------------------------------------
        #region Public Properties

        /// <summary>
        /// Name of the file for this command to show
        /// </summary>
        public string HelpFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the command, made up of the command prefix and the help file name.
        /// </summary>
        public string CommandName
        {
            get
            {
				// This matches the name given to the base, e.g. "ViewPDF" + "Guide.pdf" gives
				// "ViewPDFGuide.pdf", so each help file gets its own command.
				return _CommandName + this.HelpFileName;
            }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="controls">Array of controls registered to the command.</param>
        /// <param name="mainForm">Reference to the mainform containing all controls</param>
        /// <param name="fileName">Name of the PDF to show</param>
        public ViewHelpFile(object[] controls, MainForm mainForm, string fileName)
            : base(_CommandName + fileName, controls)
        {
            this._mainForm = mainForm;
            // Setting HelpFileName later changes CommandName but not the name already passed to
            // the base.
            this.HelpFileName = fileName;
        }

        #endregion
        
        //--------------------------------------------------------------------------------
        #region Public API


        /// <summary>
        /// This method is called to implement the work when a user clicks on a user interface
        /// element to view a help file.
        /// </summary>
        /// <param name="param">Generic argument that is not used by this command</param>
        /// <returns>Not used</returns>
		override protected object DoExecute(WindowsCommandArguments param)
        {
			String manualFile = Paths.GetFolder(Paths.SpecialFolder.ApplicationRootFolder);
			// If HelpFileName is a rooted path, Path.Combine ignores the application folder.
			manualFile = Path.Combine(manualFile, this.HelpFileName);
			// A missing file gets its own message and log entry. A file removed after this check
			// still ends up in the catch.
			if (File.Exists(manualFile))
            {
				try
				{
					// Opening a PDF path relies on the shell's file association, so the viewer is
					// whatever program is registered for the extension; if none is, Start throws
					// and the catch below reports it.
					System.Diagnostics.Process.Start(manualFile);
				}
				catch (Exception e)
				{
					Logger.LogError(e);
					StandardDialog.Show(Strings.HELP_FILE_LOAD_ERROR, MessageBoxButtons.OK, _mainForm, Strings.HELP_FILE_ERROR_TITLE);
				}
			}
            else
            {
				Logger.LogError("Help file '" + manualFile + "' cannot be located. Install issue?");
				StandardDialog.Show(Strings.HELP_FILE_FIND_ERROR, MessageBoxButtons.OK, _mainForm, Strings.HELP_FILE_ERROR_TITLE);
            }

            // Callers get no result from this command.
            return null;
        }

        /// <summary>
        /// On this command, because it has no prerequisites to run, always returns true
        /// </summary>
        /// <returns>Always returns true</returns>
        public override bool CalculateCanExecute()
        {
            return true;
        }

        #endregion

    }
}
