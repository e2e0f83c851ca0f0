using System;

using GalvoNia = com.Quabenor.Desktop.WebServices.GalvoNia;

using com.Quabenor.Common.Debugging.Logging;


namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// Provides checking the server for new versions of the Desktop software.
    /// </summary>
    internal static class DesktopUpdateQueryService
    {
        private const string _logCategory = "DesktopUpdateQueryService";

        private static object _queryLock = new object();

        /// <summary>
        /// Contains the results of an update check.
        /// </summary>
        public class UpdateCheckResults
        {
            /// <summary>
            /// Create an UpdateCheckResults object with default values. 
            /// The update check will not succeed.
            /// </summary>
            public UpdateCheckResults()
            {
            }


            /// <summary>
            /// Creates an UpdateCheckResults object with the results of an update check.
            /// </summary>
            /// <param name="results">UpdateCheckResults that contains the results of the interaction with the web service.</param>
            public UpdateCheckResults(GalvoNia.CheckForDesktopUpdatesResults results)
            {
                if (results != null)
                {
                    this.UpdateCheckSucceeded = true;
                    this.CurrentVersion = System.Windows.Forms.Application.ProductVersion;
                    this.UpdateAvailable = (!String.IsNullOrEmpty(results.newVersion) && this.CurrentVersion != results.newVersion);
                    this.Mandatory = (results.mandatory.HasValue ? results.mandatory.Value : false);
                    this.URL = results.URL;
                    this.AvailableVersion = results.newVersion;
                }
                else
                {
                    this.UpdateCheckSucceeded = false;
                    this.UpdateAvailable = false;
                    this.Mandatory = false;
                    this.URL = "";
                    this.AvailableVersion = "";
                    this.CurrentVersion = "";
                }
            }

            /// <summary>
            /// Did the update check succeed?
            /// 
            /// If false, then none of the other properties are valid.
            /// </summary>
            public bool UpdateCheckSucceeded { get; private set; }

            /// <summary>
            /// Is there a software update available to be downloaded and/or installed?
            /// </summary>
            public bool UpdateAvailable { get; private set; }

            /// <summary>
            /// Is the software update mandatory (whether the user wants it or not)?
            /// </summary>
            public bool Mandatory { get; private set; }

            /// <summary>
            /// URL where the user can download the newest version of the software.
            /// </summary>
            public string URL { get; private set; }

            /// <summary>
            /// The version of the software available on the server.  It is the string representation
            /// of a System.Version structure.
            /// </summary>
            public string AvailableVersion { get; private set; }

            /// <summary>
            /// The version of the software currently running.  It is the string representation
            /// of a System.Version structure.
            /// </summary>
            public string CurrentVersion { get; private set; }
        }

        /// <summary>
        /// Event args for the UpdateCheckComplete event.
        /// </summary>
        public class UpdateCheckCompleteEventArgs : EventArgs
        {
            /// <summary>
            /// Create an UpdateCheckCompleteEventArgs
            /// </summary>
            /// <param name="results">UpdateCheckResults object containing the results of the update check.</param>
            public UpdateCheckCompleteEventArgs(UpdateCheckResults results)
            {
                this.Results = results;
            }


            /// <summary>
            /// Get the results from the update check.
            /// </summary>
            public UpdateCheckResults Results { get; private set; }
        }


        /// <summary>
        /// A DesktopUpdateQuery is made.
        /// </summary>
        internal static event EventHandler QueryStarted;

        /// <summary>
        /// An update query to the server is complete.
        /// </summary>
        internal static event EventHandler<UpdateCheckCompleteEventArgs> QueryCompleted;


        /// <summary>
        /// Locks the update check mechanism.  Only one update at a time can occur.
        /// </summary>
        private static void LockUpdateCheck()
        {
            System.Threading.Monitor.Enter(_queryLock);
        }

        
        /// <summary>
        /// Unlocks the update check mechanism.  Only one update at a time can occur.
        /// </summary>
        private static void UnlockUpdateCheck()
        {
            System.Threading.Monitor.Exit(_queryLock);
        }


        /// <summary>
        /// Query the server for any new updates to the Desktop software.
        /// </summary>
        internal static UpdateCheckResults CheckForDesktopUpdate()
        {
            LockUpdateCheck();
            UpdateCheckResults results = null;
            try
            {
                OnQueryStarted();
                results = QueryWebService();
            }
            finally
            {
                UnlockUpdateCheck();

                // It's possible, if there was a problem, that QueryWebService returned a null results.  We need to create an
                // empty UpdateCheckResults object to send
                if (results == null)
                {
                    results = new UpdateCheckResults(null);
                }
                OnQueryCompleted(results);
            }

            return results;

        }


        /// <summary>
        /// Contact the web service, and return the result.
        /// </summary>
        /// <returns>UpdateCheckResults containing the interaction with the server.</returns>
        private static UpdateCheckResults QueryWebService()
        {
            WebServicesService.returnCodeType returnCodeType;
            GalvoNia.CheckForDesktopUpdatesResults results;

            returnCodeType = WebServicesService.CheckForDesktopUpdates(out results);
            
            if (returnCodeType != WebServicesService.returnCodeType.Success)
            {
                return new UpdateCheckResults(null);
            }
            return new UpdateCheckResults(results);
        }


        private static void OnQueryStarted()
        {
            Logger.LogCategory("DesktopUpdateQueryService: Update Check Started", _logCategory);

            EventHandler handler = QueryStarted;
            if (handler != null)
            {
                handler(null, new EventArgs());
            }
        }


        private static void OnQueryCompleted(UpdateCheckResults results)
        {
            if (results.UpdateCheckSucceeded)
            {
                string st = String.Format("DesktopUpdateQueryService: Update Check Succeeded, UpdateAvailable:{0}, Mandatory:{1}, CurrentVersion:{2}, AvailableVersion:{3}",
                                          results.UpdateAvailable.ToString(),
                                          results.Mandatory.ToString(),
                                          results.CurrentVersion,
                                          results.AvailableVersion);
                Logger.LogCategory(st, _logCategory);
            }
            else
            {
                Logger.LogCategory("DesktopUpdateQueryService: Update Check Failed", _logCategory);
            }

            EventHandler<UpdateCheckCompleteEventArgs> handler = QueryCompleted;
            if (handler != null)
            {
                handler(null, new UpdateCheckCompleteEventArgs(results));
            }
        }
    }
}
