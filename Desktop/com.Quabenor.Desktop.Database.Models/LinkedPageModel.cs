/*
 * Describes a stored link between two pages, a source page and a destination page, each identified
 * by a notebook ID and a page ID. All four values are marked required and declared as foreign keys
 * into PageTable, so each pair refers to PageTable rows rather than to a separate notebook table.
 */
using System;
using System.Diagnostics;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// The debugger display lists the destination pair first and the source pair after the arrow,
    /// the reverse of the declaration order below.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("LinkedPageMode = DestNBID:{DestNotebookID}, DestPageID:{DestPageID} -> SrcNBID:{SourceNotebookID},SrcNBPageID:{SourcePageID}")]
    public class LinkedPageModel : BaseObjectModel, IModel
    {

        /// <summary>
        /// The notebook half of each pair points at PageTable's NotebookID column, while the page
        /// half points at its ID column.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Required, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "NotebookID", Name = "FK_NBSRC_NBID")]
        public Int64 SourceNotebookID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "ID", Name = "FK_NBSRC_PAGEID")]
        public Int64 SourcePageID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "NotebookID", Name = "FK_NBDEST_NBID")]
        public Int64 DestNotebookID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "ID", Name = "FK_NBDEST_PAGEID")]
        public Int64 DestPageID { get; set; }

    }
}
