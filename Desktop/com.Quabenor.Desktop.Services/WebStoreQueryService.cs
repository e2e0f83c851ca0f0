/*
 * Builds the list of installable pen software from two sources: bundle files in the user
 * application folder and a web service query. QueryForAvailableItems runs under a query-wide lock,
 * raises QueryStarted, and first replaces the shared item list with local bundles, then appends
 * the web results. The AvailableItems getter filters that shared list against the pens in the
 * local database by pen type, locale and firmware state, and drops duplicate download GUIDs.
 * QueryCompleted is raised with the filtered list and a flag telling whether the web query failed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Updates;
using System.IO;
using com.Quabenor.Desktop.WebServices.GalvoNia;

namespace com.Quabenor.Desktop.Services
{
    internal static class WebStoreQueryService
    {
        private const string _logCategory = "WebStoreQueryService";

        /// <summary>
        /// Serializes whole queries. It is separate from the lock on the item list, so readers of
        /// the list are not held up for the length of a web call.
        /// </summary>
        private static Object _queryLock = new Object();
        /// <summary>
        /// Raw, unfiltered items. QueryLocalFiles swaps in a new list and QueryWebService appends
        /// to it, always under a lock on this field.
        /// </summary>
        private static List<WebStoreQueryItem> _availableItems = new List<WebStoreQueryItem>();

        internal class WebStoreQueryItem
        {
            public List<Int32> PenTypes { get; set; }   // The codes for the types of pen the software is designed to run on
            public string Locale { get; set; }          // The locale on which this pen is operable (United states = "en-US", etc)
            /// <summary>
            /// Key used to drop duplicates; local bundle items take the form "FILE_" plus the
            /// bundle's file name.
            /// </summary>
            public string DownloadFileGUID { get; set; }
            public string DownloadURL { get; set; }
            public string InfoURL { get; set; }
            public string Name { get; set; }            // The name of the item
            public string Description { get; set; }     // The description of the item
            public Int64 Size { get; set; }             //The size of the download
            public String DownloadID { get; set; }
            public String DownloadVersion { get; set; }
            public Boolean IsSystemItem { get; set; }
        }
        
        public class QueryCompleteResults
        {
            public QueryCompleteResults(List<WebStoreQueryItem> availableItems, Boolean webError)
            {
                this.AvailableItems = availableItems;
                this.WebError = webError;
            }

            public List<WebStoreQueryItem> AvailableItems { get; private set; }
            public Boolean WebError { get; private set; }
        }

        /// <summary>
        /// Copies the list reference from the results, so handlers and the caller of
        /// QueryForAvailableItems share the same list.
        /// </summary>
        public class QueryCompleteEventArgs : EventArgs
        {
            public QueryCompleteEventArgs(QueryCompleteResults results, Boolean webError)
            {
                this.AvailableItems = results.AvailableItems;
                this.WebError = webError;
            }

            public List<WebStoreQueryItem> AvailableItems { get; private set; }
            public Boolean WebError { get; set; }
        }
        
        internal static event EventHandler QueryStarted;
        internal static event EventHandler<QueryCompleteEventArgs> QueryCompleted;

        /// <summary>
        /// Every LockQuery must be paired with UnlockQuery on the same thread;
        /// QueryForAvailableItems does this in a finally block.
        /// </summary>
        private static void LockQuery()
        {
            Monitor.Enter(_queryLock);
        }

        private static void UnlockQuery()
        {
            Monitor.Exit(_queryLock);
        }


        /// <summary>
        /// Returns a new list each call. An item is kept if any local pen has a matching pen type
        /// and exactly equal locale, and the item is either system software or that pen's firmware
        /// checks as FirmwareGood. For example, a non-system item for type 5 and "en-US" is kept
        /// only if some en-US type-5 pen has good firmware.
        /// </summary>
        internal static List<WebStoreQueryItem> AvailableItems
        {
            get
            {
                lock (_availableItems)
                {
                    List<WebStoreQueryItem> availableItems = new List<WebStoreQueryItem>();

                    List<com.Quabenor.Desktop.Database.Models.PenModel> localPens = PenTable.GetAllPens();

                    // Filter items from pen type and locale
                    List<string> alreadyAvailable = new List<string>();
                    foreach (WebStoreQueryItem item in _availableItems)
                    {
                        foreach (com.Quabenor.Desktop.Database.Models.PenModel pen in localPens)
                        {
                            if (item.PenTypes.Contains(pen.PenType) && pen.PenLocale == item.Locale)
                            {
                                if (item.IsSystemItem || (!item.IsSystemItem && FirmwareVerificationService.VerifyFirmwareVersion(pen.ID) == FirmwareVerificationResult.FirmwareGood))
                                {
                                    // Only the first item with a given DownloadFileGUID is kept.
                                    // Because local bundles are loaded before web results, a local
                                    // item wins over a web item with the same GUID.
                                    if (!alreadyAvailable.Contains(item.DownloadFileGUID))
                                    {
                                        alreadyAvailable.Add(item.DownloadFileGUID);
                                        availableItems.Add(item);
                                    }
                                    else
                                    {
                                        Logger.LogCategory("AvailableItems.get - duplicate web store query item (duplicate downloadGUID) filterd out: " + item.Name, _logCategory);
                                    }

                                    // One qualifying pen is enough, so the search moves on to the
                                    // next item whether it was added or skipped as a duplicate.
                                    break;
                                }
                            }
                        }
                    }


                    return availableItems;
                }
            }
        }

    
        /// <summary>
        /// Shallow copy: the list can be changed freely, but the items inside are still shared.
        /// </summary>
        internal static List<WebStoreQueryItem> UnfilteredAvailableItems
        {
            get
            {
                lock (_availableItems)
                {
                    return new List<WebStoreQueryItem>(_availableItems);
                }
            }
        }


        internal static QueryCompleteResults QueryForAvailableItems()
        {
            LockQuery();

            QueryCompleteResults results = null;
            bool webError = false;

            try
            {
                OnQueryStarted();

                // Update local software
                QueryLocalFiles();

                // Update web software
                webError = !QueryWebService();
                
            }
            finally
            {
                // Results are built even when a query step throws, and the query lock is released
                // before QueryCompleted fires, so handlers can start a new query. Any exception
                // still propagates after the event.
                try
                {
                    results = new QueryCompleteResults(AvailableItems, webError);
                }
                finally
                {
                    UnlockQuery();
                }
                OnQueryCompleted(results, webError);
            }

            return results;
        }


        /// <summary>
        /// Reads every smartpen-extension file in the user application folder as an update bundle
        /// and uses only its first group. A bundle that cannot be read or has no group is logged
        /// and skipped.
        /// </summary>
        private static void QueryLocalFiles()
        {

            string folderPath = Paths.GetFolder(Paths.SpecialFolder.UserApplicationFolder);
            string[] filePaths = Directory.GetFiles(folderPath, "*" + Paths.GetExtension(Paths.SpecialExtension.smartpen));

            List<WebStoreQueryItem> availableList = new List<WebStoreQueryItem>();

            foreach (String filePath in filePaths)
            {
                UpdateInfo updateInfo;
                UpdateGroup updateGroup;
                try
                {
                    UpdateBundle updateBundle = new UpdateBundle(filePath);
                    updateBundle.Read();
                    updateInfo = updateBundle.GetUpdateInfo();

                    updateGroup = updateInfo.GroupList[0];
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("QueryLocalFiles - could not read bundle " + filePath + ": " + ex.Message, _logCategory);
                    continue;
                }

                WebStoreQueryItem queryItem = new WebStoreQueryItem();
                queryItem.DownloadFileGUID = "FILE_" + Path.GetFileName(filePath);
                // Only the file name is stored, not a full path.
                queryItem.DownloadURL = Path.GetFileName(filePath);
                queryItem.InfoURL = "www.penstore.example";
                queryItem.Name = updateInfo.Name;
                queryItem.Description = updateInfo.Description;
                queryItem.IsSystemItem = updateGroup.System;
                queryItem.DownloadID = updateGroup.Name;
                queryItem.DownloadVersion = updateGroup.Version;
                queryItem.PenTypes = new List<int>();
                queryItem.PenTypes.AddRange(updateGroup.PenTypeList);
                queryItem.Locale = updateGroup.Locale;
                availableList.Add(queryItem);
            }

            // Replaces the list instead of merging, which removes the previous run's web items as
            // well.
            lock (_availableItems)
            {
                _availableItems = availableList;
            }
        }


        /// <summary>
        /// Returns false without touching the list when the call does not succeed. Applications
        /// with no pen types are skipped entirely.
        /// </summary>
        private static bool QueryWebService()
        {
            CheckForPenApplicationsResults result;
            if (WebServicesService.CheckForPenApplications(out result) == WebServicesService.returnCodeType.Success)
            {
                // Received valid results, create a QueryItem for each application
                List<WebStoreQueryItem> webQueryResult = new List<WebStoreQueryItem>();

                foreach (PenApplication penApp in result.penApps)
                {
                    if (penApp.penTypes != null)
                    {
                        // Pen types arrive as comma-separated text: "1,2,2,x" gives [1, 2],
                        // because duplicates are skipped and non-numeric parts are silently
                        // ignored.
                        string[] penTypes = penApp.penTypes.Split(',');
                        // Parse the pen types to ints for matching with the older firmware based soft data
                        List<Int32> penTypesInt = new List<int>();
                        foreach (String penType in penTypes)
                        {
                            try
                            {
                                Int32 penTypeInt = Int32.Parse(penType);
                                if (!penTypesInt.Contains(penTypeInt)) {
                                    penTypesInt.Add(penTypeInt);
                                }
                            }
                            catch { }
                        }

                        WebStoreQueryItem queryItem = new WebStoreQueryItem();
                        queryItem.PenTypes = penTypesInt;
                        queryItem.Locale = penApp.penLocale;
                        queryItem.DownloadFileGUID = penApp.downloadGUID;
                        queryItem.DownloadURL = penApp.downloadURL;
                        queryItem.InfoURL = penApp.infoURL;
                        // Name and description come HTML-encoded from the service and are decoded
                        // for display.
                        queryItem.Name = System.Web.HttpUtility.HtmlDecode(penApp.downloadName);
                        queryItem.Description = System.Web.HttpUtility.HtmlDecode(penApp.downloadDescription);
                        queryItem.IsSystemItem = penApp.isSystemSoftware;
                        queryItem.DownloadID = penApp.productId;
                        queryItem.DownloadVersion = penApp.productVersion;
                        webQueryResult.Add(queryItem);
                    }
                }

                lock (_availableItems)
                {
                    // Appends to the list QueryLocalFiles just installed; no duplicate check
                    // happens here, since the AvailableItems getter filters on read.
                    _availableItems.AddRange(webQueryResult);
                }

                return true;
            }
            return false;
        }


        /// <summary>
        /// Both events are raised on the querying thread with a null sender, because the class is
        /// static.
        /// </summary>
        private static void OnQueryStarted()
        {
            if (QueryStarted != null)
            {
                QueryStarted(null, new EventArgs());
            }
        }

        private static void OnQueryCompleted(QueryCompleteResults results, Boolean webError)
        {
            if (QueryCompleted != null)
            {
                QueryCompleted(null, new QueryCompleteEventArgs(results, webError));
            }
        }
    }
}
