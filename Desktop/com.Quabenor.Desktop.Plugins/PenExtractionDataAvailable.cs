using System;

namespace com.Quabenor.Desktop.Plugins
{
    /// <summary>
    /// Data that a smartpen reports as changed (from its change list), to be transferred from that pen.
    /// </summary>
    public class PenExtractionDataAvailable : ExtractionDataAvailable
    {
        /// <summary>
        /// The pen RTC time from which the data is fetched.
        /// </summary>
        public UInt64? PenChangedRTCTime { get; set; }

        public PenExtractionDataAvailable(string applicationGUID, string paperProductGUID, int? paperProductCopy, UInt64 penChangedRTCTime, long penID, string penName, string paperProductName)
            : base(applicationGUID, paperProductGUID, paperProductCopy, paperProductName)
        {
            PenChangedRTCTime = penChangedRTCTime;
            SourceID = penID;
            SourceName = penName;
            SourceExtractiontype = SourceExtractiontype.Pen;
        }
    }
}
