/*
 * Turns progress events from the general data service and state changes from the pen service into
 * keyed entries in the main form's status message service. A single eagerly created instance is
 * exposed through Instance. InitializeController must be called on it before any status text
 * appears, because that is where all three handlers are attached. Both progress handlers listen to
 * the same ProgressChanged event, and each keeps only events whose SourceTransferService names its
 * own source, so a given event updates at most one entry. A null plugin message leaves the status
 * untouched, an empty one clears the entry, and any other text is passed to AddMessage with the
 * plugin position and total.
 */
using System;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Pen;


namespace com.Quabenor.Desktop.Controllers
{
    internal class StatusMessageController
    {
        private const string LoggingCategory = "StatusMessageController";

        /// <summary>
        /// Created when the type is initialized, so Instance never returns null, and the private
        /// constructor stops other code from making a second instance.
        /// </summary>
        private static StatusMessageController _instance = new StatusMessageController();
        
        /// <summary>
        /// Boxed flag that doubles as the lock object for InitializeController. It starts false and
        /// is set to true once the handlers are attached, so a later call skips the subscription.
        /// </summary>
        private static object _initialized = false;

        public static StatusMessageController Instance
        {
            get { return StatusMessageController._instance; }
        }

        private StatusMessageController()
        {
        }

        internal void InitializeController()
        {
            lock (_initialized)
            {
                if ((bool)_initialized == false)
                {
                    _initialized = true;
                    // Two handlers go onto the same event. Their order does not matter, because
                    // each one filters on a different source name.
                    GeneralDataServices.ProgressChanged += 
                        new GeneralDataServices.ProgressChangedEvent(PenDataService_ProgressChanged);

                    GeneralDataServices.ProgressChanged +=
                        new GeneralDataServices.ProgressChangedEvent(FileDataService_ProgressChanged);

                    PenService.PenStateChanged += 
                        new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);

                    Logger.LogCategory("StatusMessageController Initialized", LoggingCategory);
                }
            }
            
        }

        private void FileDataService_ProgressChanged(GeneralDataServices.ProgressChangedEventArgs args)
        {
            if (args == null) {
                throw new ArgumentNullException("args");
            }

            // Events from other transfer services are ignored here; PenDataService_ProgressChanged
            // handles the "PenDataService" source under a different key prefix.
            if (!args.SourceTransferService.Equals("FileSystemDataServices"))
            {
                return;
            }

            string pluginStatus = args.PluginMessage;
            if (pluginStatus == null)
            {
                return;
            }
            else if (pluginStatus == string.Empty)
            {
                // The key combines a prefix with the plugin category, so each category owns its
                // own status entry; for example, category "Notes" gives the key
                // "FileDataTransfer_Notes".
                MainForm.StatusController.StatusMessageService.ClearMessage("FileDataTransfer_" + args.PluginCategory);
            }
            else
            {
                MainForm.StatusController.StatusMessageService.AddMessage("FileDataTransfer_" + args.PluginCategory,
                    args.PluginMessage,
                    args.PluginPosition,
                    args.TotalPlugins);
            }
        }

        private void PenDataService_ProgressChanged(GeneralDataServices.ProgressChangedEventArgs args)
        {
            if (args == null) {
                throw new ArgumentNullException("args");
            }

            // Only the "PenDataService" source is handled here, so file system transfers never
            // reach the keys below.
            if (!args.SourceTransferService.Equals("PenDataService"))
            {
                return;
            }

            string pluginStatus = args.PluginMessage;
            if (pluginStatus == null)
            {

                return;
            }
            else if (pluginStatus == string.Empty)
            {
                // The "DataTransfer_" prefix keeps pen transfer entries apart from file system
                // entries that have the same category.
                MainForm.StatusController.StatusMessageService.ClearMessage("DataTransfer_" + args.PluginCategory);
            }
            else
            {
                MainForm.StatusController.StatusMessageService.AddMessage("DataTransfer_" + args.PluginCategory,
                    args.PluginMessage,
                    args.PluginPosition,
                    args.TotalPlugins);
            }
        }

        private void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            // All pen states share the single "PenDetected" entry: only Verifying can add it, and
            // FirmwareCheck, Ignoring and Removing clear it.
            switch (e.NewState)
            {
                case PenState.FirmwareCheck:
                    {
                        MainForm.StatusController.StatusMessageService.ClearMessage("PenDetected");
                    } break;

                case PenState.Verifying:
                    {
                        // For this state, StateSpecificArgs must be a VerificationPenEventArgs;
                        // the direct cast throws otherwise.
                        PenService.VerificationPenEventArgs e2 = (PenService.VerificationPenEventArgs)e.StateSpecificArgs;

                        // The detected message is shown only when the verified serial number
                        // belongs to a pen that is physically attached.
                        if (PenService.GetPenPhysicallyConnected(e2.SerialNumber))
                        {
                            MainForm.StatusController.StatusMessageService.AddMessage("PenDetected", Strings.SMARTPEN_DETECTED_STATUS_MSG);
                        }
                    } break;

                case PenState.Ignoring:
                    {
                        MainForm.StatusController.StatusMessageService.ClearMessage("PenDetected");
                    } break;

                case PenState.Removing:
                    {
                        MainForm.StatusController.StatusMessageService.ClearMessage("PenDetected");
                    } break;

                // Any other state leaves the current detection message as it is.
                default:
                    return;
            }
        }
    }
}
