/*
 * A WebBrowser control that sends an identifying LD-Info header with its own Navigate calls and
 * shows a "WEB" status message and busy cursor while pages load. It also intercepts links whose
 * scheme is LDCOMMAND, turning their query string into an action plus parameters raised through
 * UrlCommandReceived instead of navigating. Initialize must run first, since it builds the header
 * and hooks Navigating and DocumentCompleted; Uninitialize unhooks them.
 */
#region Using Directives

using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Windows.Forms;

using Logging = com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities;
using static com.Quabenor.Desktop.Views.MainForm.StatusController;

#endregion

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// LDWebBrowser
    /// </summary>
    [DesignerCategory("Code")]
    public class LDWebBrowser : WebBrowser
    {
        private const string _logCategory = "LDWebBrowser";
        private const string _actionKey = "ACTION";

        /// <summary>
        /// LDCommand Action strings
        /// </summary>
        public static class LDCommandAction
        {
            public const string Download = "DOWNLOAD";
            public const string QueryServer = "QUERYSERVER";
            public const string CompletePenReg = "COMPLETEPENREG";

        }

        /// <summary>
        /// UrlCommands to listen for.
        /// </summary>
        public static class UrlCommand
        {
            public const string LDCommand = "LDCOMMAND";
        }

        /// <summary>
        /// Stays null until Initialize runs, so a Navigate call made earlier sends no extra header.
        /// </summary>
        private String _LDHeader = null;

        /// <summary>
        /// Event to process for received URL commands from MLC.
        /// </summary>
        public event EventHandler<UrlCommandReceivedEventArgs> UrlCommandReceived;
        private void OnUrlCommandReceivedEvent(UrlCommandReceivedEventArgs e)
        {
            EventHandler<UrlCommandReceivedEventArgs> handler = UrlCommandReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Checks whether the browser is supported version
        /// </summary>
        /// <returns>true if version is greater than or equal to <c>7</c></returns>
        public Boolean IsBrowserSupported()
        {
            // Version is the WebBrowser control's own Version property, so only its major number
            // is checked.
            return Version.Major >= 7;
        }

        /// <summary>
        /// Navigates to a given URL.
        /// </summary>
        /// <param name="location"></param>
        public void Navigate(string location)
        {
            // Uses the four-argument overload with no target frame and no post data, so the header
            // set by Initialize goes with the request.
            Navigate(location, string.Empty, null, _LDHeader);
        }

        /// <summary>
        /// Initializes this component.
        /// </summary>
        public void Initialize()
        {
            Application.DoEvents();

            IsWebBrowserContextMenuEnabled = false;

            VersionInformation versionInfo = VersionHelper.GetVersionInfo();
            string installationGuid = SystemTable.GetSystemData().InstallationGUID.ToString();
            // With version 2.1.30, for example, this yields "LD-Info: LD/2.1.30 (Guid=" followed
            // by the installation GUID and ")".
            _LDHeader = string.Format("LD-Info: {0}/{1}.{2}.{3} (Guid={4})", "LD", versionInfo.Major, versionInfo.Minor, versionInfo.Build, installationGuid);

            Navigating += LDWebBrowser_Navigating;
            DocumentCompleted += LDWebBrowser_DocumentCompleted;
            ScriptErrorsSuppressed = false;
        }

        /// <summary>
        /// Event handler for Document complete event. Used to stop the loading status message.
        /// </summary>
        private void LDWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            StatusMessageService.ClearMessage("WEB");
            // Restores the cursor that the Navigating handler switched to AppStarting for ordinary
            // page loads.
            Cursor = Cursors.Default;
            Application.DoEvents();
        }

        /// <summary>
        /// Uninitializes this component.
        /// </summary>
        public void Uninitialize()
        {
            Navigating -= LDWebBrowser_Navigating;
            DocumentCompleted -= LDWebBrowser_DocumentCompleted;
            StatusMessageService.ClearMessage("WEB");
            Application.DoEvents();
        }

        private void LDWebBrowser_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            // Upper-casing makes the scheme match case-insensitive, so "ldcommand:" and
            // "LdCommand:" are both intercepted.
            String scheme = e.Url.Scheme.ToUpper();

            if (scheme == UrlCommand.LDCommand)
            {
                ProcessNavigationCommand(e);
                // Cancelling stops the browser from trying to load the custom scheme, and no page
                // load follows, so the status message is cleared here rather than in
                // DocumentCompleted.
                e.Cancel = true;
                StatusMessageService.ClearMessage("WEB");
            }
            else
            {
                // Clearing before adding keeps a single loading message under the "WEB" key when
                // navigations overlap.
                StatusMessageService.ClearMessage("WEB");
                StatusMessageService.AddMessage("WEB", Strings.WEB_LOADING_STATUSMSG);
                Cursor = Cursors.AppStarting;
                Application.DoEvents();
            }
        }

        private void ProcessNavigationCommand(WebBrowserNavigatingEventArgs e)
        {
            String type = e.Url.Scheme.ToUpper();
            // Uri.Query keeps its leading '?', which this strips before the pairs are split.
            String url = e.Url.Query.Remove(0, 1);
            String action = "";
            Dictionary<String, String> parameterList = new Dictionary<String, String>();

            // For "?ACTION=DOWNLOAD&id=5&q=a=b" the action becomes "DOWNLOAD" and the parameters
            // are id=5 and q="a=b". Pieces without '=' are skipped, and values are not
            // URL-decoded.
            foreach (string param in url.Split('&'))
            {
                if (param.Contains("="))
                {
                    string key = param.Split('=')[0];
                    // Splitting into at most two parts keeps any further '=' inside the value.
                    string value = param.Split(new[] { '=' }, 2)[1];

                    // The match is case-sensitive, so only "ACTION" sets the action, and a later
                    // ACTION pair overwrites an earlier one.
                    if (key == _actionKey)
                    {
                        action = value;
                    }
                    else
                    {
                        // Dictionary.Add throws ArgumentException if a parameter key appears twice
                        // in one command.
                        parameterList.Add(key, value);
                    }
                }
            }

            // The only caller invokes this solely for LDCOMMAND URLs, so the event is raised on
            // that path.
            if (type == UrlCommand.LDCommand)
            {
                Logging.Logger.LogCategory("URL Command Received:" + url, _logCategory);
                OnUrlCommandReceivedEvent(new UrlCommandReceivedEventArgs(action, parameterList));
            }
        }
    }
}
