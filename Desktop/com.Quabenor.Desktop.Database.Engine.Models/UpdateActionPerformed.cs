namespace com.Quabenor.Desktop.Database.Engine.Models
{
    /// <summary>
    /// Every model that derives directly/indirectly from BaseObjectModel has their metadata 
    /// keep track of the earliest and most recent actions that were performed upon the Model
    /// after reading said model from a Table Manager. 
    /// 
    /// This enum is the result for those metadata methods.
    /// </summary>
    public enum UpdateActionPerformed
    {
        /// <summary>
        /// Creation action performed to the Model.
        /// </summary>
        Created = 0,

        /// <summary>
        /// Deletion action performed to the Model.
        /// </summary>
        Deleted = 1,

        /// <summary>
        /// Modification action performed to the Model.
        /// </summary>
        Modified = 2,

        /// <summary>
        /// No action has been performed to the Model.
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        None = 3
    }
}
