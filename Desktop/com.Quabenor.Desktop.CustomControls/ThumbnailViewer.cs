using System;
using System.Collections.Generic;
using System.Linq;

using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Common.Controls;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.CustomControls
{
    public class DesktopThumbnailViewer
    {
        /// <summary>
        ///   Raised when the current notebook changes.
        /// </summary>
        /// <param name="newNotebookID">
        ///   The new notebook id.
        /// </param>
        public delegate void NotebookChangedEvent(Nullable<long> newNotebookID);

        #region NOTEBOOK VIEW FIELDS

        /// <summary>
        ///   The notebook chain of events -- listeners interested in the
        ///   notebook view can hook into this event.
        /// </summary>
        public event NotebookChangedEvent NotebookChanged;
        /// <summary>
        ///   The id of the notebook currently being viewed, or null
        ///   when no notebook is set.
        /// </summary>
        private Nullable<long> _thumbnailViewerCurrentNotebookID;
        #endregion
        #region PROPERTIES

        public Nullable<long> CurrentNotebook
        {
            get
            {
                return _thumbnailViewerCurrentNotebookID;
            }
            set
            {
                _thumbnailViewerCurrentNotebookID = value;
                DoNotebookViewNotebookChanged(value);
            }
        }

        public List<int> ThumbnailSizesRendered
        {
            set
            {
                this._thumbSizesRendered = value;
            }
            get
            {
                return _thumbSizesRendered;
            }
        }

        #endregion
        #region CONTROLS MUTATORS AND ACCESSORS

        /// <summary>
        ///   Thread-Safe 
        ///   This method executes the NotebookChanged event.
        /// </summary>
        /// <param name="newNotebookID">
        ///   The new notebook id.
        /// </param>
        private void DoNotebookViewNotebookChanged(Nullable<long> newNotebookID)
        {
            NotebookChangedEvent notebookChanged = NotebookChanged;
            if (notebookChanged != null)
            {
                notebookChanged(newNotebookID);
            }
        }
        #endregion

        #region Main Logic
        /// <summary>
        /// Returns true if a current notebook has been set.
        /// </summary>
        public Boolean ThumbnailsCreated
        {
            get
            {
                return (_thumbnailViewerCurrentNotebookID != null);
            }
        }

        public Boolean HasRenderedThumbnailSize(int size)
        {
            return (ThumbnailSizesRendered.Contains(size));
        }

        private List<int> _thumbSizesRendered = new List<int>();

        #endregion
        /// <summary>
        /// Gets the pages of the given notebook to be rendered as thumbnails.
        /// </summary>
        /// <param name="notebookID">The notebook whose pages are wanted.</param>
        public ResultSet<PageModel> GetPagesForThumbnails(Nullable<long> notebookID)
        {
            try
            {
                if (!notebookID.HasValue)
                {
                    Logger.LogCategory("!!! No Notebook Currently Being viewed and GetPagesForThumbnails called, Investigate with desktop group.", "DESKTOPTHUMBVIEWER");
                    return new ResultSet<PageModel>(null, PageTable.CreateInstance());
                }

                ResultSet<PageModel> models = PageTable.CreateInstance().ExecuteQuery(
                    new PageTable.QuerySelectPagesByNotebookID(notebookID.Value)
                    );

                return models;
            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Unable to find database Entry for notebook, Investigate with desktop group.", "DESKTOPTHUMBVIEWER");
                Logger.LogError(e);
                return new ResultSet<PageModel>(null, PageTable.CreateInstance());
            }
        }
    }
}
