/*
 * Reads rows of the LinkedPages table. Static helpers get a table from the parameterless
 * CreateInstance, run one of the nested query classes against it, and return the result set, a
 * yes/no answer or the first match. Each query class builds equality filters on LinkedPageModel
 * properties that it looks up by name. Single-filter queries go through BuildSimpleQuery.
 * Two-filter queries put both items into one list on a fresh BuiltQuery. Source lookups match
 * SourceNotebookID and SourcePageID, and destination lookups match DestNotebookID and DestPageID.
 */
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Models;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.Quabenor.Desktop.Database.Tables {
    [Serializable()]
    public class LinkedPageTable : SingleTableManager<LinkedPageModel, LinkedPageTable> {
        #region Table\Row\File Constants
        /// <summary>
        /// The base constructor receives this name, and it decides which table every query below
        /// runs against.
        /// </summary>
        private const string LinkedTableName = "LinkedPages";
        #endregion

        internal LinkedPageTable ( BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions )
            : base ( manager, LinkedTableName, persistenceOptions ) {
        }

        /// <summary>
        /// Hides the base factory so the return type is LinkedPageTable, and forwards to it with
        /// the manager so the table is bound to that manager.
        /// </summary>
        public static new LinkedPageTable CreateInstance (DatabaseManager manager) {
            return SingleTableManager<LinkedPageModel, LinkedPageTable>.CreateInstance (manager);
        }

        /// <summary>
        /// Every static helper below calls this on each use, because this class holds no table
        /// field of its own.
        /// </summary>
        public static new LinkedPageTable CreateInstance () {
            return SingleTableManager<LinkedPageModel, LinkedPageTable>.CreateInstance ();
        }

        #region Methods
        public static ResultSet<LinkedPageModel> SelectLinkedPagesForSourceNotebook(long notebookID) {
            LinkedPageTable linkedPageTable = CreateInstance();
            ResultSet<LinkedPageModel> linkedPages = linkedPageTable.ExecuteQuery(
            new QuerySelectPagesForSourceNotebook(notebookID));
            return linkedPages;
        }
        
        /// <summary>
        /// Answers only whether any row matches, through HasRows instead of ExecuteQuery. It reuses
        /// the destination query, so the IDs are compared with DestNotebookID and DestPageID.
        /// </summary>
        public static bool IsLinkedPage(long notebookID, long pageID) {
            LinkedPageTable linkedPageTable = CreateInstance ();
            bool hasRowsOfData = linkedPageTable.HasRows ( new QuerySelectPagesForDestinationNotebookAndPage ( notebookID, pageID ) );
            return hasRowsOfData;
        }

        public static ResultSet<LinkedPageModel> SelectLinkedPagesForSourceNotebookAndPage(long notebookID, long pageID) {
            LinkedPageTable linkedPageTable = CreateInstance();
            ResultSet<LinkedPageModel> linkedPages = linkedPageTable.ExecuteQuery(new QuerySelectPagesForSourceNotebookAndPage (notebookID, pageID));
            return linkedPages;
        }

        public static ResultSet<LinkedPageModel> SelectLinkedPagesForDestinationNotebook(long notebookID) {
            LinkedPageTable linkedPageTable = CreateInstance();
            ResultSet<LinkedPageModel> linkedPages = linkedPageTable.ExecuteQuery(
                 new QuerySelectPagesForDestinationNotebook(notebookID));
            return linkedPages;
        }

        /// <summary>
        /// Returns the first row when the result set has data, or null otherwise. If several rows
        /// match, the others are dropped, and GetFirstValue decides which one comes back.
        /// </summary>
        public static LinkedPageModel SelectLinkedPageForDestinationNotebookAndPage(long notebookID, long pageID)
        {
            LinkedPageTable linkedPageTable = CreateInstance();
            ResultSet<LinkedPageModel> linkedPages = linkedPageTable.ExecuteQuery(
                 new QuerySelectPagesForDestinationNotebookAndPage(notebookID, pageID));
            
            if (linkedPages.HasData())
                return linkedPages.GetFirstValue();
            else
                return null;
        }
        /// <summary>
        /// A single equality filter on SourceNotebookID, so every link whose source is the given
        /// notebook is selected whatever its page.
        /// </summary>
        public class QuerySelectPagesForSourceNotebook : SingleTableQuery
        {
            public QuerySelectPagesForSourceNotebook(long sourceNotebookID ) {
                // The name string must match a LinkedPageModel property, because Type.GetProperty
                // returns null for an unknown name and leaves the filter without a property.
                ObjectQueryFilterItem sourceNotebookFilterItem = new ObjectQueryFilterItem() {
                    QueryOperator = ObjectQueryOperator.Equals,
                    PropertyInfo = typeof(LinkedPageModel).GetProperty("SourceNotebookID"),
                    Value = sourceNotebookID
                };
                BuildSimpleQuery(sourceNotebookFilterItem);
            }
        }
        public class QuerySelectPagesForSourceNotebookAndPage: SingleTableQuery
        {
            public QuerySelectPagesForSourceNotebookAndPage( long sourceNotebookID, long sourcePageID ) {
                // Builds the filter by hand instead of calling BuildSimpleQuery, because two items
                // are needed.
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();

                ObjectQueryFilterItem sourceNotebookFilterItem = new ObjectQueryFilterItem() {
                        PropertyInfo = typeof( LinkedPageModel ).GetProperty( "SourceNotebookID" ),
                        Value = sourceNotebookID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                filtersList.AddLast(sourceNotebookFilterItem );

                ObjectQueryFilterItem pageFilterItem = new ObjectQueryFilterItem () {
                        PropertyInfo = typeof( LinkedPageModel ).GetProperty ( "SourcePageID" ),
                        Value =  sourcePageID  ,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                filtersList.AddLast (pageFilterItem);
               
                // Both conditions enter BuiltQuery together as one grouped list, not as two
                // separate entries.
                BuiltQuery.AddLast (filtersList);
                    
            }
        }

        /// <summary>
        /// The destination counterpart of the source-notebook query, comparing DestNotebookID for
        /// equality.
        /// </summary>
        public class QuerySelectPagesForDestinationNotebook : SingleTableQuery {
            public QuerySelectPagesForDestinationNotebook(long destNotebookID) {
                ObjectQueryFilterItem destNotebookFilterItem = new ObjectQueryFilterItem() {
                    QueryOperator = ObjectQueryOperator.Equals,
                    PropertyInfo = typeof(LinkedPageModel).GetProperty("DestNotebookID"),
                    Value = destNotebookID
                };
                BuildSimpleQuery(destNotebookFilterItem );
            }
        }

         /// <summary>
         /// IsLinkedPage and SelectLinkedPageForDestinationNotebookAndPage both use this query. It
         /// pairs DestNotebookID with DestPageID in one list, in the same shape as the source pair
         /// query.
         /// </summary>
         public class QuerySelectPagesForDestinationNotebookAndPage: SingleTableQuery
         {
             public QuerySelectPagesForDestinationNotebookAndPage( long destNotebookID, long pageID ) {
                 BuiltQuery = new ObjectQueryFilter();
                 LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();

                 ObjectQueryFilterItem destNotebookFilterItem = new ObjectQueryFilterItem () {
                         PropertyInfo = typeof( LinkedPageModel ).GetProperty( "DestNotebookID" ),
                         Value = destNotebookID,
                         QueryOperator = ObjectQueryOperator.Equals
                     };
                 filtersList.AddLast(destNotebookFilterItem );

                 ObjectQueryFilterItem pageFilterItem = new ObjectQueryFilterItem () {
                         PropertyInfo = typeof( LinkedPageModel ).GetProperty ( "DestPageID" ),
                         Value =  pageID  ,
                         QueryOperator = ObjectQueryOperator.Equals
                     };
                 filtersList.AddLast (pageFilterItem);
               
                 BuiltQuery.AddLast (filtersList);

             }
         }
         #endregion
    }
}
