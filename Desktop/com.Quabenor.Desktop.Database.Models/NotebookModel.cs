/*
 * Holds one notebook record: the pen it belongs to, name and GUID, page counts, copy number,
 * state, icon and stroke timing, each marked required or optional for the database engine. PenID
 * is declared as a foreign key into PenTable's ID. The only computed member is AFDTemplateFile,
 * which derives a template path from State and GUID through Paths and gives no path for custom or
 * pencast notebooks.
 */
using System;
using System.Diagnostics;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    [DebuggerDisplay("NotebookModel = {ID},{Name}")]
    public class NotebookModel : BaseObjectModel, IModel
    {
        [FieldDefinition(FieldType = FieldDefinitionType.Required,
            ForeignKeyTable = typeof(PenTable),
            ForeignKeyFieldName = "ID",
            Name = "FK_Pen_PenID")]
        public Int64 PenID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Boolean IsFavorite { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public String Name { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public String GUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public Int32 TotalPages { get; set; }

        /// <summary>
        /// Nullable, unlike TotalPages, so an unknown active page count stays distinct from zero.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Int32? ActivePages { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public Int32 Copy { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public NotebookState State { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String NotebookIcon { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public DateTime? LastViewed { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Int64 NotebookFirstTransferTime { get; set; }

        /// <summary>
        /// Unsigned 64-bit, like LatestStrokeTime, so the pair forms a stroke time range on the
        /// same scale.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64 EarliestStrokeTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64 LatestStrokeTime { get; set; }

        /// <summary>
        /// Return the full path to the AFD template file for the notebook.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String AFDTemplateFile
        {
            get
            {
                // Custom and Pencast notebooks have no template file, so callers must handle a
                // null path; Current and Archived both fall through to the GUID lookup.
                if (State == NotebookState.Custom || State == NotebookState.Pencast)
                {
                    return null;
                }
                // The path depends only on GUID, so two notebooks with the same GUID resolve to
                // the same template file.
                return Paths.GetTemplateAFDFullPath(this.GUID);
            }
        }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public Int32 FirstAllowedNotebookPageNumber { get; set; }

        /// <summary>
        /// Of these states, only Custom and Pencast suppress the AFD template path.
        /// </summary>
        public enum NotebookState
        {
            Current,
            Archived,
            Custom,
            Pencast
        }
    }
}
