/*
 * Holds one persistable download entry: where to fetch it, where it goes on disk, which locale and
 * pen types it applies to, and how far its transfer has got. Every property is declared Optional
 * through FieldDefinition for the database engine. PenTypesString and PathName have no setters and
 * are recomputed from the stored list and the folder and file names on every read.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using System.Diagnostics;
using System.IO;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    [DebuggerDisplay("DownloadManagerModel = {ID},{Name}")]
    public class DownloadManagerModel : BaseObjectModel, IModel
    {
        #region VERSION 2.0
        /// <summary>
        /// An unset TransferStatus reads as None because it is the zero value; the rest number on
        /// as Pending 1, Transferring 2, Completed 3.
        /// </summary>
        public enum TransferStatusType { None = 0, Pending, Transferring, Completed };


        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public List<int> PenTypes { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string PenTypesString
        {
            // Appends each entry followed by a comma, so the result keeps a trailing comma:
            // PenTypes [3, 7] gives "3,7,". A null or empty list gives "".
            get {
                string retString = "";
                if (PenTypes != null) PenTypes.ForEach(penType => { retString += (penType.ToString() + ","); });
                return retString;
            }
        }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Locale { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadFileGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadURL { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string InfoURL { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Name { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Description { get; set; }
        
        [FieldDefinition(FieldType=FieldDefinitionType.Optional)]
        public string FileName { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FolderName { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string PathName
        {
            get
            {
                // Nulls become "" first because Path.Combine throws on null arguments. For
                // example, FolderName "C:\Dl" and FileName "a.zip" give "C:\Dl\a.zip", and a null
                // FileName leaves just "C:\Dl". A rooted FileName replaces the folder entirely.
                return Path.Combine(FolderName ?? "", FileName ?? "");
            }
        }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public TransferStatusType TransferStatus { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool AutoInstall { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadVersion { get; set; }
        #endregion
    }
}
