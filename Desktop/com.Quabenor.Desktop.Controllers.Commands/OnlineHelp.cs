/*
 * Command that opens the support address from the string resources in the system's default
 * handler. Any exception from the launch is logged and reported in a dialog owned by the main
 * form, and the command can always execute.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class OnlineHelp : WindowsCommand
    {
        public const string CommandName = "OnlineHelp";
        
        MainForm _mainForm;

        public OnlineHelp(object[] controls, MainForm mainForm) : base(CommandName, controls)
        {
            _mainForm = mainForm;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Launch Online Help in default web browser
            try
            {
                // On .NET Framework, Process.Start with a URL string hands it to the shell, which
                // opens the default browser.
                Process.Start(Strings.BROWSER_SUPPORT_URL);
            }
            catch (Exception exc)
            {
                Logger.LogError(exc);
                StandardDialog.Show(Strings.BROWSER_OPEN_ERROR, MessageBoxButtons.OK, _mainForm, Strings.BROWSER_OPEN_ERROR_TITLE);
            }

            // Returns null whether or not the launch succeeded.
            return null;
        }

        public override bool CalculateCanExecute()
        {
            return true;
        }

    }
}
