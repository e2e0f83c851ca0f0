/*
 * Asks the web service for notifications and collects the payloads of pen unregistration
 * notifications as serial numbers. It then clears the stored user certificate of each matching pen
 * in the local pen table. CheckForUnregisteredPensAndUnregisterThem chains the two public steps,
 * and callers may also run them separately. The query holds a static monitor for its whole
 * duration, so concurrent callers run one at a time rather than overlapping.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.WebServices;
using GalvoNia = com.Quabenor.Desktop.WebServices.GalvoNia;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers
{
    public static class UnregisteredPenController
    {
        #region Static Methods

        public static void CheckForUnregisteredPensAndUnregisterThem()
        {            
            // An empty list skips the local update; a failed web call also yields an empty list.
            List<String> unregisteredPenList = CheckForUnregisteredPens();
            if (unregisteredPenList.Count > 0)
            {
                UnregisterPensLocally(unregisteredPenList);
            }
        }

        public static List<String> CheckForUnregisteredPens()
        {
            // Monitor.Enter blocks, so a second caller waits for the running check instead of
            // skipping it. The finally block below releases the lock on every exit after this
            // point, including exceptions.
            LOCK_UNREGISTERED_PEN_CHECK();

            List<String> unregisteredPens = new List<String>();
            try
            {
                GalvoNia.GetNotificationsResults results = new GalvoNia.GetNotificationsResults();
                WebServicesService.returnCodeType webServiceResult = WebServicesService.GetNotifications(out results);
                if (webServiceResult != WebServicesService.returnCodeType.Success)
                {
                    Logger.LogCategory("CheckForUnregisteredPens: FAILED", LOGGING_CATEGORY);

                    // A failure and "no unregistrations" both give an empty list, so callers
                    // cannot tell them apart from the result.
                    return unregisteredPens; // Return empty list
                }

                foreach (GalvoNia.GetNotificationsResults.Notification notification in results.dictArray)
                {
                    // Notifications are matched by comparing their type string with the enum
                    // member's name. Each match contributes its payload, which
                    // UnregisterPensLocally treats as a pen serial number.
                    if (notification.notification == GalvoNia.GetNotificationsResults.NotificationType.PEN_UNREGISTRATION.ToString())
                    {
                        unregisteredPens.Add(notification.payload);
                    }
                }

                return unregisteredPens;
            }
            finally
            {
                UNLOCK_UNREGISTERED_PEN_CHECK();
            }
        }

        public static void UnregisterPensLocally(List<String> unregisteredPenList)
        {
            List<PenModel> unregisteredPens = new List<PenModel>();
            foreach (String serialNumber in unregisteredPenList)
            {
                // Serial numbers unknown to the local table are skipped, and a serial listed twice
                // is looked up and added twice.
                PenModel unregisteredPen = PenTable.GetPenBySerialNumber(serialNumber);
                if (unregisteredPen != null)
                {
                    // Clearing the certificate is the whole local unregistration; nothing else on
                    // the model is changed.
                    unregisteredPen.UserCertificate = String.Empty;
                    unregisteredPens.Add(unregisteredPen);
                    Logger.LogCategory("Pen SN: " + serialNumber + " unregistered locally", LOGGING_CATEGORY);
                }
            }

            if (unregisteredPens.Count > 0)
            {
                // All changed pens are written in one UpdateItems call, made only when at least
                // one pen matched.
                PenTable.CreateInstance().UpdateItems(unregisteredPens);
            }
        }

        #endregion

        #region Private Fields

        private const string LOGGING_CATEGORY = "UnregisteredPenController";

        /// <summary>
        /// Shared by every caller of CheckForUnregisteredPens through the two helpers below.
        /// </summary>
        private static object _lock = new object();

        #endregion

        #region Code Related To Determining If An Unregistered Pen Check Already In Progress

        private static void LOCK_UNREGISTERED_PEN_CHECK()
        {
            System.Threading.Monitor.Enter(_lock);
        }

        private static void UNLOCK_UNREGISTERED_PEN_CHECK()
        {
            System.Threading.Monitor.Exit(_lock);
        }

        #endregion
    }
}
