using System.Diagnostics.CodeAnalysis;

namespace com.Quabenor.Desktop.Database.Engine.Models
{
    /// <summary>
    /// Describes the expected services that should be provided by all Table Models that use File I.O.
    /// </summary>
    public interface IBaseFileModel : IModel
    {
        /// <summary>
        /// Gets or sets the full path to this Model's persisted file on disk.
        /// </summary>
        string ModelFullPath { get; set; }

        /// <summary>
        /// Gets the value of the directory where this Model's persisted file can be found.
        /// </summary>
        string ModelDirectory { get; }

        /// <summary>
        /// Gets the value of the filename where this Model's persisted file can be found.
        /// </summary>
        string ModelFileName { get; }

        /// <summary>
        /// Gets the extension for the file type of this Model's persisted file.
        /// </summary>
        string ModelExtension { get; }
    }
}
