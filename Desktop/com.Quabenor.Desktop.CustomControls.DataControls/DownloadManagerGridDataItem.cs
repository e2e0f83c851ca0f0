/*
 * Wraps a local download record, a web store listing, or both, as a single grid row. Text getters
 * read the web store item first and fall back to the local record. The status flags compare which
 * of the two sources are present and the record's transfer status. The transfer byte counters are
 * set from outside, and TransferPercent turns them into a clamped percentage.
 */
namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    using System;

    using com.Quabenor.Desktop.Database.Engine.Models;
    using com.Quabenor.Desktop.Database.Models;
    using static com.Quabenor.Desktop.Services.WebStoreQueryService;

    internal class DownloadManagerGridDataItem : IGridDataItem
    {
        /// <summary>
        /// Either source field may be null. Each constructor fills only one of them, so the other
        /// can only be filled by calling the matching SetData overload afterwards.
        /// </summary>
        private DownloadManagerModel downloadManagerModel;

        private WebStoreQueryItem webStoreDataItem;

        public DownloadManagerModel DownloadManagerModel
        {
            get
            {
                return downloadManagerModel;
            }
        }

        public WebStoreQueryItem WebStoreDataItem
        {
            get
            {
                return webStoreDataItem;
            }
        }

        public DownloadManagerGridDataItem(DownloadManagerModel item)
        {
            SetData(item);
        }

        public DownloadManagerGridDataItem(WebStoreQueryItem item)
        {
            SetData(item);
        }

        /// <summary>
        /// Calling SetData on an instance built from the other source type gives it both sources,
        /// which UpdateAvailable and DownloadPending need before they can return true.
        /// </summary>
        public void SetData(DownloadManagerModel item)
        {
            downloadManagerModel = item;
        }

        public void SetData(WebStoreQueryItem item)
        {
            webStoreDataItem = item;
        }

        public IGridDataItem Instance
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The web store item wins when both are set, so a listing's name replaces the stored one.
        /// When neither source is set, this getter throws, and so do Description, DownloadID and
        /// InfoURL.
        /// </summary>
        public string Name
        {
            get
            {
                if (webStoreDataItem != null)
                {
                    return webStoreDataItem.Name;
                }
                else if (downloadManagerModel != null)
                {
                    return downloadManagerModel.Name;
                }

                throw new InvalidOperationException("Must have a valid data item");
            }
        }

        public string Description
        {
            get
            {
                if (webStoreDataItem != null)
                {
                    return webStoreDataItem.Description;
                }
                else if (downloadManagerModel != null)
                {
                    return downloadManagerModel.Description;
                }

                throw new InvalidOperationException("Must have a valid data item");
            }
        }

        public string DownloadID
        {
            get
            {
                if (webStoreDataItem != null)
                {
                    return webStoreDataItem.DownloadID;
                }
                else if (downloadManagerModel != null)
                {
                    return downloadManagerModel.DownloadID;
                }

                throw new InvalidOperationException("Must have a valid data item");
            }
        }

        /// <summary>
        /// Only the web store item supplies this value, so an instance holding only a local record
        /// throws here.
        /// </summary>
        public string DownloadURL
        {
            get
            {
                if (webStoreDataItem != null)
                {
                    return webStoreDataItem.DownloadURL;
                }

                throw new InvalidOperationException("Must have a valid data item");
            }
        }

        public string InfoURL
        {
            get
            {
                if (webStoreDataItem != null)
                {
                    return webStoreDataItem.InfoURL;
                }
                else if (downloadManagerModel != null)
                {
                    return downloadManagerModel.InfoURL;
                }

                throw new InvalidOperationException("Must have a valid data item");
            }
        }

        public bool UpdateAvailable
        {
            get
            {
                // True only when the item is both listed in the store and recorded locally, and
                // that record's transfer has Completed.
                return webStoreDataItem != null && downloadManagerModel != null &&
                       downloadManagerModel.TransferStatus ==
                       DownloadManagerModel.TransferStatusType.Completed;
            }
        }

        public bool DownloadAvailable
        {
            get
            {
                // A store listing with no local record at all.
                return webStoreDataItem != null && downloadManagerModel == null;
            }
        }

        public bool DownloadPending
        {
            get
            {
                // Both sources are present but the record's transfer status is still None.
                return webStoreDataItem != null && downloadManagerModel != null &&
                       downloadManagerModel.TransferStatus == DownloadManagerModel.TransferStatusType.None;
            }
        }

        public long ModelID
        {
            get
            {
                // Returns -1 as the marker for an item with no local record.
                if (downloadManagerModel != null)
                {
                    return downloadManagerModel.ID;
                }

                return -1;
            }
        }

        /// <summary>
        /// These three values are independent of both sources, and they are the only inputs to
        /// TransferPercent.
        /// </summary>
        public bool Transferring { get; set; }

        public int TransferBytesTotal { get; set; }

        public int TransferBytesCurrent { get; set; }

        public int TransferPercent
        {
            get
            {
                // The division is done in float so the fraction is kept, e.g. 512 of 2048 gives
                // 0.25 × 100 = 25. A current count above the total, such as 3000 of 2048, gives
                // 146, which the check below clamps to 100.
                int percent = (int) ((float) TransferBytesCurrent / TransferBytesTotal * 100f);

                if (percent < 0)
                {
                    percent = 0;
                }

                if (percent > 100)
                {
                    percent = 100;
                }

                return percent;
            }
        }
    }
}
