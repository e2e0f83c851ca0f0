using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Plugins
{
    /// <summary>
    /// This class describes an Extract Data Request for a plugin, plugins may return more data request from each generated
    /// </summary>
    public class ExtractionDataAvailable
    {
        public long SourceID { get; internal set; }
        public string SourceName { get; internal set; }

        public SourceExtractiontype SourceExtractiontype { get; set; }

        /// <summary>
        /// The Application that the extracted data should be associated with (null if none)
        /// </summary>
        public string ApplicationGUID { get; protected set; }

        /// <summary>
        /// The PaprProduct that the extracted data should be associated with (null if none)
        /// </summary>
        public string PaperProductGUID { get; protected set; }

        /// <summary>
        /// The copy of the notebook (can be NULL or 1-220 or (-1 for all notebooks)
        /// </summary>
        public int? PaperProductCopy { get; protected set; }

        /// <summary>
        /// the name of the associated product.
        /// </summary>
        public string PaperProductName { get; set; }

        /// <summary>
        /// Additional parameters
        /// </summary>
        public List<string> AdditionalParams { get; protected set; }

        /// <summary>
        /// Changes the content of this parameter to host the stream of pages, this is heacy duty, so only do this if you
        /// actually need it, StrokeEvent editing uses this property and contains a replica of the existing pages
        /// </summary>
        public Dictionary<long, PageModel> newPages { get; set; }

        public bool IsPaperProduct()
        {
            // It's tempting to use the PaperProductDatabaseID 
            // to perform this check, but it requires that this field be
            // populated upon constructing a new ExtractionDataAvailable object.
            // I don't want to take that approach; too many calling
            // methods would need to be modified.
            return (this.ApplicationGUID != null && this.ApplicationGUID.StartsWith("0x"));
        }

        public long? PaperProductDatabaseID { get; set; }

        /// <summary>
        /// Constructs a new ExtractionDataAvailable object with the specified parameter values.
        /// </summary>
        /// <param name="applicationGUID">Id of the application that owns this data or NULL. If specified, the
        ///                               application must be an AppModel object in the database.</param>
        /// <param name="paperProductGUID">Id of the paper product that owns this data or NULL.  If specified, the
        ///                                paper product must be a PaperProductModel object int the database</param>
        /// <param name="paperProductCopy">Copy number of the paper product (1 .. 200 or NULL.  This should always be null
        /// if paperProductGUID is NULL.  The copy number should be specified only when the paperider knows which specific paper
        /// product copy is affected by an event or </param>
        /// <param name="paperProductName">The name of the paper product.</param>
        public ExtractionDataAvailable(string applicationGUID, string paperProductGUID, int? paperProductCopy, string paperProductName)
        {
            this.AdditionalParams = new List<string>();

            this.ApplicationGUID = applicationGUID;
            this.PaperProductCopy = paperProductCopy;
            this.PaperProductGUID = paperProductGUID;
            this.PaperProductName = paperProductName;
        }
    }

    public class FilesystemExtractionDataAvailable : ExtractionDataAvailable
    {
        public FilesystemExtractionDataAvailable(string applicationGUID, string paperProductGUID, int? paperProductCopy, string filename, string paperProductName)
            : base(applicationGUID, paperProductGUID, paperProductCopy, paperProductName)
        {
            SourceName = filename;
            SourceID = -1;
            SourceExtractiontype = SourceExtractiontype.FileSystem;
        }
    }
}
