/*
 * Drives smartpen data transfer as a state machine that reacts to PenService.PenStateChanged
 * events. When a pen reaches Initialized, it builds a changelist by combining the pen's reported
 * changes with transfer-history rows whose last attempt failed, then moves the pen to
 * TransferringFromPen. That state runs the extraction plugins, retries items that failed, records
 * failures in the transfer history and stores the docked RTC time as the pen's last transfer time.
 * The completed state then chains on to TransferringToPen and Idle. All handlers share static
 * state: _instance, _pluginManager, _synchronizationObject and penRemoved. InitializeService must
 * therefore run before any pen event arrives.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Services
{
	internal class PenDataService : GeneralDataServices
	{
		#region Constants and Private Member Variables

		/// <summary>
		/// Category for every log line in this class except the one in InitializeService, which
		/// logs under a different category string.
		/// </summary>
		private const string LoggerCategory = "PenDataService";
		/// <summary>
		/// Static, but it is replaced each time the constructor runs; HandleTransferFromPen uses it
		/// to map changed items to extraction requests.
		/// </summary>
		static PenPluginManager _pluginManager;
		/// <summary>
		/// Set to true when the Removing state arrives and reset to false on entering
		/// TransferringFromPen. The extraction loop reads it on each pass, and it also decides
		/// whether the last transfer time is stored.
		/// </summary>
		static Boolean penRemoved = false;
		#endregion

		#region Getting Changelist from Smartpen

		/// <summary>
		/// Finds the existing app.
		/// </summary>
		/// <param name="changedItems">The changed items.</param>
		/// <param name="applicationGUID">The application GUID.</param>
		private static PenExtractionDataAvailable FindExistingApplication(List<PenExtractionDataAvailable> changedItems, String applicationGUID)
		{
			// List.Find returns the first item with a matching ApplicationGUID, or null when there
			// is none.
			PenExtractionDataAvailable penChangeApp = changedItems.Find(delegate(PenExtractionDataAvailable toFind)
																		{
																			return toFind.ApplicationGUID == applicationGUID;
																		});
			return penChangeApp;
		}

		/// <summary>
		/// Finds an existing item based on the paper product guid and the copy number.
		/// </summary>
		/// <param name="changedItems">The changed items.</param>
		/// <param name="PaperProductGuid">The paper product GUID.</param>
		/// <param name="copy">The copy.</param>
		static PenExtractionDataAvailable FindExistingGuidAndCopyItem(List<PenExtractionDataAvailable> changedItems,
			String PaperProductGuid, int copy)
		{
			PenExtractionDataAvailable penChangeApp =
				changedItems.Find(delegate(PenExtractionDataAvailable toFind)
				                  	{
				                  		if (toFind.PaperProductGUID == PaperProductGuid)
				                  		{
				                  			// An item with no copy number never matches, even when
				                  			// its paper product GUID is equal.
				                  			int? copyToFind = toFind.PaperProductCopy;
				                  			return copyToFind == copy && copyToFind.HasValue;
				                  		}
				                  		return false;
				                  	});
			return penChangeApp;
		}

		/// <summary>
		/// Converts the pen change list to transfer list.
		/// </summary>
		/// <param name="changeListItems">The change list items.</param>
		/// <param name="penID">The pen ID.</param>
		/// <param name="transferTimeToUse">The transfer time to use.</param>
		static List<PenExtractionDataAvailable> ConvertPenChangeListToTransferList(
			ICollection<PenService.LDLspInfoItem> changeListItems, Int64 penID, String penName, UInt64 transferTimeToUse)
		{
			// Returns an empty list rather than null, so callers can tell "nothing changed" apart
			// from the null that GetPenChangeListItems returns on failure.
			if (changeListItems == null || changeListItems.Count == 0)
			{
				return new List<PenExtractionDataAvailable>(1);
			}
			var listToReturn = new List<PenExtractionDataAvailable>(changeListItems.Count);
			foreach(PenService.LDLspInfoItem p in changeListItems)
			{
				// Entries whose GUID starts with "0x" (in any case) are paper products and yield
				// one item per distinct copy across their pages; all other entries are
				// applications.
				if (p.Guid.ToLower().StartsWith("0x")) //Paper product
				{
					foreach(PenService.LDPenLspPageInfo ppInfo in p.Pages)
					{
						// Pages that share a GUID and copy collapse into one item, so the returned
						// list holds each (GUID, copy) pair at most once.
						PenExtractionDataAvailable ppItem = FindExistingGuidAndCopyItem(listToReturn,
						                                                                p.Guid, ppInfo.Copy);
						if (ppItem == null) //no duplicates
						{
							// The paper product GUID serves as both application and paper product
							// GUID. The item's changed RTC time starts at the query time, not at
							// the page's EndTime.
							ppItem = new PenExtractionDataAvailable(p.Guid, p.Guid, ppInfo.Copy, transferTimeToUse, penID,
																	penName, p.Title);
							listToReturn.Add(ppItem);
                        }
						else //if dups take the lowest end time
						{
							// A duplicate page can only lower the stored time. Example: the item
							// holds 5000 from the query time and a later page with the same copy
							// ends at 3000, so the time becomes 3000; a page ending at 7000 leaves
							// it unchanged.
							UInt64? dupTime = ppItem.PenChangedRTCTime;
							UInt64 currentTime = ppInfo.EndTime;
							if( dupTime > currentTime && dupTime.HasValue)
							{
								ppItem.PenChangedRTCTime = ppInfo.EndTime;
							}
						}
					}
				}
				else //Application
				{
					// Applications with an empty class name are skipped. The others get copy 0 and
					// a changed RTC time of 0.
					if (p.ClassName != "")
					{
						Logger.LogCategory("Adding " +p.Title +" to changelist", LoggerCategory);
						var papApp = new PenExtractionDataAvailable(p.ClassName,
																 p.ClassName, 0, 0,
																 penID, penName, p.Title);
						listToReturn.Add(papApp);
					}
					else
					{
						Logger.LogCategory("Non Paper Product information found in changelist - skipping: " + p.Title, LoggerCategory);
					}
				}
			}
			return listToReturn;
		}

		/// <summary>
		/// Asks the pen for everything changed since RTCTimeToUse and converts the result. Any
		/// exception is logged and turned into null, which GetChangeList passes up and
		/// HandleInitializedState treats as a failure to offer a retry.
		/// </summary>
		static List<PenExtractionDataAvailable> GetPenChangeListItems(Int64 penDatabaseID, UInt64 RTCTimeToUse)
		{
			try
			{
				Logger.LogCategory(String.Format("Getting Changelist from smartpen {0} using RTC Time {1}",
					penDatabaseID, RTCTimeToUse), LoggerCategory);
				List<PenService.LDLspInfoItem> itemsToTransfer = PenService.GetChangeList(penDatabaseID, RTCTimeToUse);
				return ConvertPenChangeListToTransferList(itemsToTransfer,
					penDatabaseID, PenTable.GetPenName(penDatabaseID), RTCTimeToUse);
			}
			catch (Exception e)
			{
				Logger.LogError(e);
				return null;
			}
		}

		/// <summary>
		/// Adds the previously failed items to the master list, using the changelist entry where the item is still on the smartpen.
		/// </summary>
		static void AddPreviousFailedItemsStillOnPenToMaster(IEnumerable<TransferHistoryModel> previouslyFailedItems,
		                                                     List<PenExtractionDataAvailable> changedItemsOnPen,
		                                                     ICollection<PenExtractionDataAvailable> masterList)
		{
			// Paper product rows are matched on GUID plus copy, and application rows on the
			// application GUID. Rows that have a paper product GUID are expected to have a copy
			// number, because .Value throws otherwise.
			foreach (TransferHistoryModel p in previouslyFailedItems)
			{
				PenExtractionDataAvailable appItem;
				if (!String.IsNullOrEmpty(p.PaperProductGUID))
				{
					appItem = FindExistingGuidAndCopyItem(changedItemsOnPen, p.PaperProductGUID, p.PaperProductCopy.Value);
				}
				else
				{
					appItem = FindExistingApplication(changedItemsOnPen, p.PenApplicationGUID);
				}


				if (appItem != null)
				{
					Logger.LogCategory(String.Format("Previously failed Item in database {0} (Copy {1}, RTC:{2}) FOUND on smartpen changelist, adding to master changelist", 
						p.PaperProductGUID, p.PaperProductCopy, p.TransferRTCTime), LoggerCategory);
					// This changes the same object held in changedItemsOnPen, so extraction for it
					// restarts from the RTC time of the failed attempt rather than from the
					// changelist time.
					appItem.PenChangedRTCTime = p.TransferRTCTime;
					masterList.Add(appItem);
				}
				else
				{
					Logger.LogCategory(String.Format("Previously failed Item in database {0} (Copy {1}, RTC:{2}) NOT found on smartpen changelist (app removed from pen?)", 
						p.PaperProductGUID, p.PaperProductCopy, p.TransferRTCTime), LoggerCategory);
					// The item no longer appears on the pen's changelist, so it is rebuilt from
					// the history row and is still attempted.
					String penName = PenTable.GetPenName(p.PenID);
					var newAppItem = new PenExtractionDataAvailable(p.PenApplicationGUID,
					                                                p.PaperProductGUID,
					                                                p.PaperProductCopy,
					                                                p.TransferRTCTime,
					                                                p.PenID,
					                                                penName,
					                                                p.Name);
					masterList.Add(newAppItem);
				}
			}
		}

		static void AddNewItemsToMaster(List<PenExtractionDataAvailable> changedItemsOnPen,
		                                ICollection<PenExtractionDataAvailable> masterList,
		                                UInt64 lastPenTransferTime)
		{
			// Keeps only items changed after the last transfer; a null time counts as 0. Example:
			// with lastPenTransferTime 1000, an item at 1500 is kept and one at 800 is dropped.
			List<PenExtractionDataAvailable> itemsFromPenChange = changedItemsOnPen.FindAll(delegate(PenExtractionDataAvailable toFind)
																 			{
                                                                                return toFind.PenChangedRTCTime.GetValueOrDefault(0) > lastPenTransferTime;
                                                                            });
			foreach(PenExtractionDataAvailable p in itemsFromPenChange)
			{
				Logger.LogCategory(String.Format("changed Item {0} (Copy {1}), Last change RTC:{2} found on smartpen changelist, adding to master changelist",
					p.PaperProductGUID, p.PaperProductCopy.GetValueOrDefault(0), p.PenChangedRTCTime), LoggerCategory);
				// Kept items have their time overwritten with the last transfer time, so
				// extraction fetches from that point. Example: 1500 becomes 1000.
				p.PenChangedRTCTime = lastPenTransferTime;
				masterList.Add(p);
			}
		}

		/// <summary>
		/// Gets the change list items from the pen, and also takes into account previously failed items.
		/// </summary>
		static List<PenExtractionDataAvailable> GetChangeList(Int64 penDatabaseID)
		{
			// Picks one of three paths: never transferred, no failed history, or merging failed
			// history with new changes. A null return means the pen query failed.
			UInt64? lastTransferTime = PenTable.GetPenLastTransferTime(penDatabaseID);
			//for debug purposes to force a transfer
			if (DesktopSettings.UserSettings.Instance.Debug.ForceTransferFromZero)
			{
				Logger.LogCategory("User settings forcing transfer from timestamp 0", LoggerCategory);
				// Clearing the time sends the code down the never-transferred path, which queries
				// the pen from RTC 0.
				lastTransferTime = null;
			}
			Logger.LogCategory("Smartpen has a last transfer time of " + lastTransferTime.GetValueOrDefault(0) + 
				" for smartpen " + penDatabaseID, LoggerCategory);
			if (lastTransferTime == null) //Never Transferred
			{
				// The result is returned as is, so it can be null on failure.
				return GetPenChangeListItems(penDatabaseID, 0);
			}
			else
			{
				//Get previously failed items (returns transfer items who's LAST attempt was not successful)
				ResultSet<TransferHistoryModel> previouslyFailedItems =
					TransferHistoryTable.GetTransferItemsForPenThatFailed(penDatabaseID);
				if (!previouslyFailedItems.HasData())
				{
					Logger.LogCategory("No previously failed transfer items in database, using smartpen changelist exclusively for smartpen " +
						penDatabaseID, LoggerCategory);
					List<PenExtractionDataAvailable> newItems = GetPenChangeListItems(penDatabaseID, lastTransferTime.Value);
					if (newItems == null)
					{
						Logger.LogCategory("!!! could not get changelist for smartpen " + penDatabaseID, LoggerCategory);
						return null;
					}
					Logger.LogCategory(newItems.Count + " items in changelist (from pen) for pen " + penDatabaseID, LoggerCategory);
					// Each item whose history row exists takes that row's TransferRTCTime. Items
					// without a row keep their converted time: the query time for paper products
					// and 0 for applications.
					for (int i = 0; i < newItems.Count; i++)
					{
						PenExtractionDataAvailable item = newItems[i];
						TransferHistoryModel modelForTransferTime = TransferHistoryTable.GetTransferItemForPen(penDatabaseID,
								item.ApplicationGUID, item.PaperProductGUID, item.PaperProductCopy.GetValueOrDefault(0));
						if (modelForTransferTime != null)
						{
							item.PenChangedRTCTime = modelForTransferTime.TransferRTCTime;
						}
					}
					return newItems;
				}
				else
				{
					//if we got here, it means that we found some unsuccessful "LAST" attempts
					//we need to find the "OLDEST" one to get the RTC time and create a Penchanged call based on that one.
					//So we just merge it again with the changelist.
					Logger.LogCategory(previouslyFailedItems.Rows.Count + " previously failed transfer items exist in database for smartpen " + penDatabaseID, LoggerCategory);
					// HasData has confirmed at least one row, so the first MoveNext succeeds. The
					// first element of this RTC-time ordering is then treated as the oldest failed
					// attempt.
					ICollection<TransferHistoryModel> ordered =
						previouslyFailedItems.GetOrderedResults(
							new TransferHistoryTable.OrderTransferItemsByRTCTransferTime(System.Threading.Thread.CurrentThread.CurrentCulture));
					var enumerator = ordered.GetEnumerator();
					enumerator.MoveNext();
					UInt64 oldestTransferTimeInDatabase = enumerator.Current.TransferRTCTime;
					Logger.LogCategory(String.Format("Oldest Failed item in database for smartpen {0} has RTC time of {1} ({2}), creating master change list.",
						penDatabaseID, oldestTransferTimeInDatabase, "PPG:" + enumerator.Current.PaperProductGUID + ",APPGUID:" + enumerator.Current.PenApplicationGUID), LoggerCategory);
					// Querying from the oldest failed time makes the changelist cover the failed
					// items as well as anything newer. A failed row first recorded with RTC 0
					// turns this into a query from 0.
					List<PenExtractionDataAvailable> changedItemsOnPen =
						GetPenChangeListItems(penDatabaseID, oldestTransferTimeInDatabase);
					if (changedItemsOnPen == null || changedItemsOnPen.Count < 1)
					{
						Logger.LogCategory("Previously failed items exist for this smartpen, but changelist didnt return any information (app removed from smartpen?) for smartpen " + penDatabaseID, LoggerCategory);
						// This may also return null, which the caller treats as an error and
						// offers a retry.
						return changedItemsOnPen; //return anyway even if its 0 in case we have plugins that are interested in some event specific to this.
					}
					else
					{
						// Failed items are added first, then new changes after the pen's last
						// transfer time.
						var items = new List<PenExtractionDataAvailable>();
						AddPreviousFailedItemsStillOnPenToMaster(previouslyFailedItems.Rows.Values, changedItemsOnPen, items);
						AddNewItemsToMaster(changedItemsOnPen, items, lastTransferTime.Value);
						return items;
					}
				}
			}
		}

		#endregion

		#region Pen Event Handlers

		/// <summary>
		/// Only the first call creates the instance and subscribes the handler; later calls are
		/// ignored even when they pass a different form. The form is also the owner of the retry
		/// dialog shown in HandleInitializedState.
		/// </summary>
		public static void InitializeService(Form synchronizationObject)
		{
			if(_instance == null)
			{
				_instance = new PenDataService(synchronizationObject);
				PenService.PenStateChanged += PenService_PenStateChanged;
				Logger.LogCategory("Service Initialized", "PENDATASERVICE");
				_synchronizationObject = synchronizationObject;
			}
		}

		private static Form _synchronizationObject;
		private static PenDataService _instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="PenDataService"/> class.
		/// </summary>
		/// <param name="synchronizationObject">The synchronization object.</param>
		public PenDataService(Form synchronizationObject)
			:base(synchronizationObject)
		{
			// Overwrites the shared static plugin manager, taking the default paper product copy
			// number from the debug user settings.
			_pluginManager = new PenPluginManager
			                          	{
			                          		DefaultPaperProductCopy = UserSettings.Instance.Debug.DefaultCopyNumber
			                          	};
		}

		/// <summary>
		/// Loops until a changelist is obtained. A null result shows a Retry/Cancel dialog: Cancel
		/// skips extraction by moving straight to TransferringToPen, and any other answer tries
		/// again. An empty but non-null list ends the loop and proceeds.
		/// </summary>
		private static void HandleInitializedState(PenService.PenStateChangedEventArgs e)
		{
			Boolean retryGettingChangelist = true;
			List<PenExtractionDataAvailable> changedItemsOnPen = null;
			while (retryGettingChangelist)
			{
				changedItemsOnPen = GetChangeList(e.StateSpecificArgs.DatabaseID.Value);
				if (changedItemsOnPen == null)
				{
					DialogResult result = StandardDialog.Show(
						String.Format(Strings.SMARTPEN_TRANSFER_CHANGELIST_ERROR, PenTable.GetPenName(e.StateSpecificArgs.DatabaseID.Value)),
						MessageBoxButtons.RetryCancel, _synchronizationObject,
						Strings.SMARTPEN_TRANSFER_ERROR_TITLE);
					if (result == DialogResult.Cancel)
					{
                        PenService.ChangePenState(PenState.TransferringToPen, e.StateSpecificArgs);
                        return;
					}
				}
				else
				{
                    Logger.LogCategory(String.Format("Detected {0} items for extraction for smartpen {1}",
                        changedItemsOnPen.Count, e.StateSpecificArgs.DatabaseID), LoggerCategory);
                    retryGettingChangelist = false;
				}
			}
			// DatabaseID, PenDockedDateTime and PenDockedRTCTime must all be set on the event
			// args; .Value throws otherwise.
			var transferArgs = new PenService.TransferPenDataEventArgs(e.StateSpecificArgs.DatabaseID.Value,
																	   changedItemsOnPen,
																	  e.StateSpecificArgs.PenDockedDateTime.Value, 
                                                                      e.StateSpecificArgs.PenDockedRTCTime.Value);
            PenService.ChangePenState(PenState.TransferringFromPen, transferArgs);
		}

		/// <summary>
		/// Each input item yields exactly one copy carrying penName; no entries are merged or
		/// dropped. Every item must have a changed RTC time, because .Value throws otherwise.
		/// </summary>
		private static List<PenExtractionDataAvailable> GetUniqueTransferDataAvailable(
			IEnumerable<PenExtractionDataAvailable> itemsToTransfer, String penName)
		{
			var listToReturn = new List<PenExtractionDataAvailable>();
			var debug = new StringBuilder();
			debug.Append("Transfer Data Items:");
			foreach (PenExtractionDataAvailable p in itemsToTransfer)
			{
				var newApp = new PenExtractionDataAvailable(p.ApplicationGUID, p.PaperProductGUID,
															p.PaperProductCopy, p.PenChangedRTCTime.Value, p.SourceID, penName,
															p.PaperProductName);
				listToReturn.Add(newApp);
				debug.AppendFormat("(APPGUID:{0},PPGUID:{1},PPCOPY:{2},RTC:{3}),",
					p.ApplicationGUID, p.PaperProductGUID, p.PaperProductCopy, p.PenChangedRTCTime.Value);
			}
			Logger.LogCategory(debug.ToString(), LoggerCategory);
			return listToReturn;
		}

        /// <summary>
        /// Upserts the history row keyed by pen, application GUID, paper product GUID and copy,
        /// with a null copy counting as 0. Success sets attempts to 0 and stores the success time.
        /// A first failure creates a row with 1 attempt and RTC 0. A later failure adds one to the
        /// count, for example 2 becomes 3, and stores the item's changed RTC time without touching
        /// the date.
        /// </summary>
        protected override void TransferItemCompleted(ExtractionDataAvailable extractItem, UInt64? successPenRTCTime, 
                                                      DateTime PenDateTime)
		{
            TransferHistoryModel transferItem = TransferHistoryTable.GetTransferItemForPen(extractItem.SourceID, extractItem.ApplicationGUID,
                        extractItem.PaperProductGUID, extractItem.PaperProductCopy.GetValueOrDefault(0));
			if (transferItem == null)
			{
                transferItem = TransferHistoryTable.CreateInstance().CreateRow();
                transferItem.PaperProductCopy = extractItem.PaperProductCopy;
                transferItem.PaperProductGUID = extractItem.PaperProductGUID;
                transferItem.PenApplicationGUID = extractItem.ApplicationGUID;
                transferItem.PenID = extractItem.SourceID;
				if (successPenRTCTime.HasValue) //if it was a success, this becomes 0 for attempt count.
				{
                    transferItem.TransferAttempts = 0;
                    transferItem.TransferDateTime = PenDateTime;
                    transferItem.TransferRTCTime = successPenRTCTime.Value;
				}
				else 
				{
                    transferItem.TransferAttempts = 1;
                    transferItem.TransferRTCTime = 0;
                    transferItem.TransferDateTime = PenDateTime;
				}

                TransferHistoryTable.CreateInstance().UpdateItem(transferItem);
			}
			else
			{
				if (successPenRTCTime.HasValue) //if it was a success, this becomes 0 for attempt count.
				{
					transferItem.TransferAttempts = 0;
					transferItem.TransferDateTime = PenDateTime;
					transferItem.TransferRTCTime = successPenRTCTime.Value;
				}
				else //Set the "Last" transfer time/RTC associated with the last failed attempt
				{
					transferItem.TransferAttempts = (transferItem.TransferAttempts.GetValueOrDefault(0)) + 1;
					if (extractItem is PenExtractionDataAvailable)
					{
						transferItem.TransferRTCTime = ((PenExtractionDataAvailable) extractItem).PenChangedRTCTime.Value;
					}
				}
                TransferHistoryTable.CreateInstance().UpdateItem(transferItem);
			}
		}

        /// <summary>
        /// Records a whole batch; passing a null time records every request as a failure.
        /// </summary>
        void TransferItemCompleted(IEnumerable<DataExtractionPluginRequest> items, UInt64? TransferRTCTime,
                                   DateTime PenDateTime)
        {
            foreach (DataExtractionPluginRequest p in items)
            {
                TransferItemCompleted(p.DataToProcess, TransferRTCTime, PenDateTime);
            }
		}

		#endregion

		#region General Transfer

		

		/// <summary>
		/// Fetches the item's data from the pen, starting at its changed RTC time, into the
		/// request's temporary file. The PaperReplay plugin also gets an extra parameter string.
		/// DataToProcess must be a PenExtractionDataAvailable, or the cast throws.
		/// </summary>
		public override bool PerformDataGet(DataExtractionPluginRequest sourceInfo)
		{
			if (sourceInfo.Plugin.GetPluginTitle() == PaperReplayPlugin.PluginTitle)
			{
				return PenService.GetData((Int32)sourceInfo.DataToProcess.SourceID, sourceInfo.DataToProcess.ApplicationGUID, ((PenExtractionDataAvailable)sourceInfo.DataToProcess).PenChangedRTCTime.Value,
					sourceInfo.RelativeTempTransferFile, "returnVersion=0.3&remoteCaller=WIN_LD_200");
			}
			else
			{
				return PenService.GetData((Int32)sourceInfo.DataToProcess.SourceID, sourceInfo.DataToProcess.ApplicationGUID, ((PenExtractionDataAvailable)sourceInfo.DataToProcess).PenChangedRTCTime.Value,
					sourceInfo.RelativeTempTransferFile);
			}
		}

		/// <summary>
		/// Unpacks the docked RTC time, pen ID and docked date from the event args. Its boolean
		/// result decides whether HandleTransferFromPen runs another pass.
		/// </summary>
		private static bool ExtractAndProcessPenData(IList<DataExtractionPluginRequest> extractionHandlers,
													 ICollection<DataExtractionPluginRequest> failedItems,
				PenService.PenStateChangedEventArgs e, StringBuilder failedList, int totalAppsToProcess)
		{
			return _instance.ExtractAndProcessData(extractionHandlers, failedItems, e.StateSpecificArgs.PenDockedRTCTime.Value,
			                                       e.StateSpecificArgs.DatabaseID.Value,
			                                       e.StateSpecificArgs.PenDockedDateTime.Value,
			                                       failedList, totalAppsToProcess);
		}

		/// <summary>
		/// Handles the transfer from pen.
		/// </summary>
		/// <param name="e">The <see cref="com.Quabenor.Desktop.Pen.PenService.PenStateChangedEventArgs"/> instance containing the event data.</param>
		private static void HandleTransferFromPen(PenService.PenStateChangedEventArgs e)
		{
			// The Initialized handler builds these args; any other args type is rejected here.
			if (!(e.StateSpecificArgs is PenService.TransferPenDataEventArgs))
			{
				throw new ArgumentException("TransferringFromPen State needs to pass TransferPenDataEventArgs", "e");
			}
			var extractArgs = (PenService.TransferPenDataEventArgs) e.StateSpecificArgs;
            // With nothing to transfer, the state moves straight to completed and the last
            // transfer time is not stored.
            if( extractArgs.ItemsToTransfer.Count < 1)
            {
                Logger.LogCategory("!!! No items to be transferred.", LoggerCategory);
                PenService.ChangePenState(PenState.TransferFromPenCompleted, e.StateSpecificArgs);
                return;
            }

			List<PenExtractionDataAvailable> itemsToTransfer = extractArgs.ItemsToTransfer;

			String penName = PenTable.GetPenName(e.StateSpecificArgs.DatabaseID.Value);
            List<PenExtractionDataAvailable> changedItemsOnPen = GetUniqueTransferDataAvailable(itemsToTransfer,
				penName);
			Logger.LogCategory(String.Format("{0} Unique PenApps reporting data changes on smartpen {1}",
				changedItemsOnPen.Count, e.StateSpecificArgs.DatabaseID), LoggerCategory);
			int totalAppsFound;
			List<DataExtractionPluginRequest> extractionHandlers = _pluginManager.GetPenExtractionPlugins(changedItemsOnPen,
				out totalAppsFound);
			// Without handlers the transfer also completes without storing the last transfer time.
			if (extractionHandlers.Count < 1)
			{
				Logger.LogCategory(
					"No Smartpen Extraction Handlers defined to handle the data for smartpen " + e.StateSpecificArgs.DatabaseID,
					LoggerCategory);
				PenService.ChangePenState(PenState.TransferFromPenCompleted, e.StateSpecificArgs);
				return;
			}

			var itemsThatFailed = new List<DataExtractionPluginRequest>();

			//This StringBuilder just keeps track of the items that failed so that we can
			//log them
			var failedList = new StringBuilder();

			//Do Data Extraction
			Boolean extractFromPen = true;
			// Each pass runs the current requests. When the base method returns true and some
			// requests failed, only those failures are run again. The loop ends when nothing
			// failed, when the base method returns false, or when the pen was removed.
			while (extractFromPen)
			{
				if (!penRemoved)
				{
                    extractFromPen = ExtractAndProcessPenData(extractionHandlers, itemsThatFailed, e, failedList, totalAppsFound);
					if (extractFromPen && itemsThatFailed.Count > 0) //do over, with failed items
					{
						// The failed requests are copied into the new list before itemsThatFailed
						// is cleared; in the opposite order the next pass would have nothing to
						// run.
						extractionHandlers.Clear();
						extractionHandlers = new List<DataExtractionPluginRequest>(itemsThatFailed);
						itemsThatFailed.Clear();
					}
					else
					{
						extractFromPen = false;
					}
				}
				else
				{
					Logger.LogCategory("!!! Smartpen " + e.StateSpecificArgs.DatabaseID + " was removed during transfer, aborting.", LoggerCategory);
					extractFromPen = false;
				}
			}

			// Failures remain here only when a pass returned false with failures pending. They are
			// recorded with a null time, which increments their attempt counts.
			if (itemsThatFailed.Count > 0)
			{
				Logger.LogCategory("Extraction failed permanently for smartpen " + extractArgs.DatabaseID + " for the following applications:" + 
					failedList, LoggerCategory);
				Logger.LogCategory("updating transfer history table for failed applications for smartpen " + 
					extractArgs.DatabaseID, LoggerCategory);
				_instance.TransferItemCompleted(itemsThatFailed, null, e.StateSpecificArgs.PenDockedDateTime.Value);
			}

			//Stores the last transfer time and changes state to transfer completed, unless the smartpen was removed
			if (!penRemoved)
			{
				Logger.LogCategory("Extraction of data completed. Storing last transfer RTC time of " + e.StateSpecificArgs.PenDockedRTCTime + 
					" for smartpen " + e.StateSpecificArgs.DatabaseID.Value, LoggerCategory);
				PenModel penRow = PenTable.CreateInstance().GetRow(e.StateSpecificArgs.DatabaseID.Value);
				penRow.LastTransferRTCTime = e.StateSpecificArgs.PenDockedRTCTime;
				PenTable.CreateInstance().UpdateItem(penRow);
				PenService.ChangePenState(PenState.TransferFromPenCompleted, e.StateSpecificArgs);
			}
		}

		/// <summary>
		/// Initialized and TransferringFromPen do the real work; TransferFromPenCompleted,
		/// TransferringToPen and Idle each forward to the next state, and Removing only raises the
		/// flag. States not listed here are ignored.
		/// </summary>
		private static void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
		{
			if (e.NewState == PenState.Initialized)
			{
				HandleInitializedState(e);
			}
			else if (e.NewState == PenState.TransferringFromPen)
			{
				// Resetting the flag here stops a removal from an earlier session from aborting
				// this transfer.
				penRemoved = false;
				HandleTransferFromPen(e);
			}
            else if (e.NewState == PenState.TransferFromPenCompleted)
            {
                PenService.ChangePenState(PenState.TransferringToPen, e.StateSpecificArgs);
            }
            else if (e.NewState == PenState.TransferringToPen)
            {
                PenService.ChangePenState(PenState.Idle, e.StateSpecificArgs);
            }
            else if (e.NewState == PenState.Idle)
            {
                PenService.ChangePenState(PenState.Idle, e.StateSpecificArgs);
            }
			else if (e.NewState == PenState.Removing)
			{
				penRemoved = true;
			}
		}
		#endregion
	}
}
