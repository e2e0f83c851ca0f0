using System;

namespace com.Quabenor.Desktop.Plugins
{
    /// <summary>
    /// What a plugin is given to process once the data of an item has been extracted.
    /// </summary>
    public class PenDataExtractedArgs
    {
        public long penDatabaseID { get; set; }
        public string ExtractedDataFile { get; set; }
        public ExtractionDataAvailable DataExtracted { get; set; }
        public ulong penRTCTime { get; set; }
        public DateTime penTransferDateTime { get; set; }
        public bool ImportAsArchived { get; set; }
        public string SessionInfoBackupFolder { get; set; }
        public int ItemNumber { get; set; }
        public int TotalItems { get; set; }
    }
}
