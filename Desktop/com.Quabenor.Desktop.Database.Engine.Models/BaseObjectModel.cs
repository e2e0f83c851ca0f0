/*
 * Holds the ID and lifecycle flags that the table manager reads and sets on each stored model. A
 * new instance starts new and unpersisted, and only engine code or subclasses can change ID, IsNew
 * and IsPersisted.
 */
using System;

namespace com.Quabenor.Desktop.Database.Engine.Models
{
    [Serializable]
    public class BaseObjectModel
    {
        #region Properties
        public bool IsPersisted { get; protected internal set; }
        public Int64 ID { get; protected internal set; }
        public Boolean IsNew { get; protected internal set; }
        /// <summary>
        /// Setting IsDeleting and then passing the model to UpdateItem is how a stored row is
        /// removed.
        /// </summary>
        public Boolean IsDeleting { get; set; }
        public UpdateActionPerformed LastUpdateAction { get; internal set; }
        #endregion

        #region Constructor
        protected internal BaseObjectModel()
        {
            IsNew = true;
            IsPersisted = false;
        }
        #endregion
    }
}
