namespace com.Quabenor.Desktop.Database.Engine.Models
{
    using System;
    using System.IO;

    /// <summary>
    ///     Base file model - all models that wish to become complient need to derive from this model
    /// </summary>
    [Serializable]
    public class BaseFileModel : IBaseFileModel
    {
        /// <summary>
        ///     Gets or sets the model full path and file name the model will use for create, read, writes etc
        /// </summary>
        public string ModelFullPath
        {
            get
            {
                return this._modelFullPath;
            }

            set
            {
                // The backing field is [NonSerialized], so BinaryFormatter never stores the path
                // and a binary-loaded model has a null path until it is reassigned.
                this._modelFullPath = value;
            }
        }

        /// <summary>
        ///     Gets the model's file directory
        /// </summary>
        public string ModelDirectory
        {
            get
            {
                // For C:\db\Users.EDB the three helpers give C:\db, Users.EDB and .EDB. With a
                // null path each returns null.
                return Path.GetDirectoryName(this.ModelFullPath);
            }
        }

        /// <summary>
        ///     Gets the model's file name
        /// </summary>
        public string ModelFileName
        {
            get
            {
                return Path.GetFileName(this.ModelFullPath);
            }
        }

        /// <summary>
        ///     Gets the model's file extension
        /// </summary>
        public string ModelExtension
        {
            get
            {
                return Path.GetExtension(this.ModelFullPath);
            }
        }

        /// <summary>
        ///     Private field for file full path
        /// </summary>
        [NonSerialized]

        // Do not save the full path to disk; this allows the engine to move models around as a folder
        private string _modelFullPath;
    }
}
