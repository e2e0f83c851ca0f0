/*
 * Base for models stored as separate files. On top of the ID and state flags from BaseObjectModel,
 * it keeps one full path and works out the directory, file name and extension from it.
 */
using System.IO;

namespace com.Quabenor.Desktop.Database.Engine.Models
{
    [System.Serializable]
    public abstract class BaseObjectAndFileModel : BaseObjectModel, IBaseFileModel, IModel
    {

        #region Properties and Attributes

        public string ModelFullPath { get; set; }

        /// <summary>
        /// Each of these three properties is recomputed from ModelFullPath on every read, so
        /// changing the path updates all three at once; a null path gives null for each.
        /// </summary>
        public string ModelDirectory { get { return Path.GetDirectoryName(ModelFullPath); } }
        public string ModelFileName { get { return Path.GetFileName(ModelFullPath); } }
        public string ModelExtension { get { return Path.GetExtension(ModelFullPath); } }

        #endregion Properties and Attributes
		
        #region Public Methods
        public virtual string GetSearchFileName()
        {
            throw new System.NotImplementedException();
        }
        #endregion

        #region Constructors
        protected BaseObjectAndFileModel()
        {

        }
        #endregion Constructors
    }
}
