/*
 * Stores desktop usage metrics as name/value rows and turns stored payloads into XML elements for
 * upload. Writers come in three kinds: AddMetric adds a new row for every event; the flag and
 * single-string methods find or create one row per name and overwrite its value; and the increment
 * methods find or create one row and add to a numeric count. Row names are MetricNames member
 * names, and dynamic counters append "_" and a caller-supplied part. Every method that queries or
 * updates the table holds the same static lock. The XML builders only create elements, and callers
 * must attach them to root.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Threading;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using System.IO;

namespace com.Quabenor.Desktop.Database.Tables
{
    /// <summary>
    /// Stores all desktop visible Metrics
    /// Intentionally denormalized; and tracked without respect to object. 
    /// Allow metrics to stay around, even if the object is removed
    /// </summary>
    [Serializable]
    public class MetricsTable : SingleTableManager<MetricModel, MetricsTable>
    {
        /// <summary>
        /// Fully Eenumerated metrics names
        /// </summary>
        public enum MetricNames
        {
            /// <summary>
            /// The Name column stores each member's name, taken through Enum.GetName, and never its
            /// numeric value, so renaming a member orphans the rows stored under the old name.
            /// </summary>
            TimesLaunched,

            /// <summary>
            /// AddPenDockMetric writes this as one new row per dock, with a five-part
            /// pipe-separated payload.
            /// </summary>
            PenDock,

            /// <summary>
            /// AddSessionMetric adds one row per transferred session.
            /// </summary>
            TransferredSession,

            /// <summary>
            /// CreateSearchXmlMetric maps the three search members to the timesAll, timesOpen and
            /// timeSelected attributes.
            /// </summary>
            SearchAll,
            SearchCurrent,
            SearchSelected,

            /// <summary>
            /// CreatePrintXmlMetric maps the two print members to timesNonDotted and timesPYOP.
            /// </summary>
            PrintNonDotted,
            PrintDotted,

            /// <summary>
            /// CreateViewXmlMetric maps each View member to its own attribute of the viewChange
            /// element.
            /// </summary>
            ViewSessionPage,
            ViewNotebookPage,
            ViewOnlinePage,
            ViewApplicationManagerPage,
            ViewDownloadManagerPage,

            /// <summary>
            /// AddArchiveMetric counts this, one per call.
            /// </summary>
            Archive,

            /// <summary>
            /// Kept as a single flag row that holds the bool text.
            /// </summary>
            GardeTixInstalled,
            
            /// <summary>
            /// Stored as ExportSuccess_ plus the export type, so each type gets its own counter.
            /// </summary>
            ExportSuccess,
            /// <summary>
            /// Kept as a single string row that each call overwrites.
            /// </summary>
            Framework

          }

        /// <summary>
        /// QueryBuilder routines for this table
        /// </summary>
        public class MetricsTableQueries
        {
            /// <summary>
            /// Metrics Query Builder
            /// </summary>

            public class QuerySelectMetricByName : SingleTableQuery
            {
                /// <summary>
                /// QueryBuilder constructor, sets up query parameters
                /// </summary>
                /// <param name="name"></param>
                public QuerySelectMetricByName(string name)
                {
                    // The filter matches rows whose Name equals the text exactly. The property is
                    // looked up by its name, so renaming MetricModel.Name makes GetProperty return
                    // null.
                    ObjectQueryFilterItem nameFilter = new ObjectQueryFilterItem();
                    nameFilter.PropertyInfo = typeof(MetricModel).GetProperty("Name");
                    nameFilter.Value = name;
                    nameFilter.QueryOperator = ObjectQueryOperator.Equals;

                    this.BuildSimpleQuery(nameFilter);
                }
            }

            /// <summary>
            /// Metrics Query Builder With Dynamic amounts
            /// </summary>

            public class QuerySelectMetricByNameAndDynamic : SingleTableQuery
            {
                /// <summary>
                /// QueryBuilder constructor, sets up query parameters
                /// </summary>
                /// <param name="name"></param>
                public QuerySelectMetricByNameAndDynamic(string name, string dynamic)
                {
                    ObjectQueryFilterItem nameFilter = new ObjectQueryFilterItem();
                    nameFilter.PropertyInfo = typeof(MetricModel).GetProperty("Name");
                    // The name and the dynamic part are joined with an underscore. For example,
                    // ExportSuccess and pdf give ExportSuccess_pdf, which is the same form
                    // IncrementDynamicMetric stores.
                    nameFilter.Value = name + "_" + dynamic;
                    nameFilter.QueryOperator = ObjectQueryOperator.Equals;
                    
                    this.BuildSimpleQuery(nameFilter);
                }
            }
        }

        #region -- Constants --

        /// <summary>
        /// The constructor passes this table name to the base manager.
        /// </summary>
        private const string MetricTableName = "Metrics";
        
        // used to prevent deletion from happening during export
        private static readonly object _deleteLock = new object();

        #endregion

        #region -- Interface Methods --

        /// <summary>
        /// Builds a metric from the Recording info in order add it
        /// <param name="RecordingGUID">The GUID of the recording that was transferred </param>
        /// <param name="clips">The number of audio clips in the session</param>
        /// <param name="duration">The duration of the session</param>
        /// <param name="daterecorded">The date the session was recorded</param>
        /// <param name="pageCount">The total number of page transitions</param>
        /// <param name="bookMarkCount">The total number of bookmarks</param>
        /// <param name="annotations">The total number of annotations</param>
        /// <param name="penSerialNumber">The pen serial number associated with the session</param>
        /// <param name="modifiedSession">Has this session been modified?</param> 
        /// </summary>
        public static void AddSessionMetric(
            string RecordingGUID,
            int clips,
            long duration,
            DateTime daterecorded,
            int pageCount,
            int bookMarkCount,
            long annotations,
            string penSerialNumber,
            bool modifiedSession)
        {
            // The modified flag is stored as the single letter T or F, and CreateSessionXmlMetric
            // passes it through as penModified.
            string bMod = "F";
            if (modifiedSession) bMod = "T";
            // The payload has nine pipe-separated fields, and their order must match the indices
            // CreateSessionXmlMetric reads. A field that contains a pipe would shift every later
            // index. The date is written as a UTC Windows file time (100-nanosecond intervals
            // since 1601), not as milliseconds since 1970.
            string metricPayload = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", 
                RecordingGUID,
                clips,
                duration,
                daterecorded.ToFileTimeUtc(),
                pageCount,
                bookMarkCount,
                annotations,
                penSerialNumber,
                bMod);

            // Session metrics are added as new rows and never merged, so each transfer keeps its
            // own row.
            AddMetric(MetricNames.TransferredSession, metricPayload, MetricModel.MetricType.Single);
        }


        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// <param name="dynamicName">The name of the attribute</param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreateExportXmlMetric(
            string metricPayload,
            XmlElement root, 
            string dynamicName)
        {
            // SelectSingleNode with a bare name finds an existing export child of root. Successive
            // calls with different dynamic names therefore collect their attributes on one
            // element.
            XmlElement metricElement = (XmlElement)root.SelectSingleNode("export");
            if (metricElement == null) {
                // The new element is created but not attached. The caller must append it to root,
                // or the next call will not find it and will create another.
                metricElement = root.OwnerDocument.CreateElement("export");
            }

            // dynamicName must be a valid XML name or CreateAttribute throws. Appending an
            // attribute whose name is already present replaces the earlier one.
            XmlAttribute attribute = root.OwnerDocument.CreateAttribute(dynamicName);
            attribute.Value = metricPayload;
            metricElement.Attributes.Append(attribute);
            return metricElement;
        }

        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreateArchiveXmlMetric(
            string metricPayload,
            XmlElement root)
        {
            // Unlike the export, print, view and search builders, this one always creates a fresh
            // element and never looks under root for an existing one.
            XmlElement metricElement = root.OwnerDocument.CreateElement("notebookOperation");

            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("archive");
            attribute.Value = metricPayload;
            metricElement.Attributes.Append(attribute);
            return metricElement;
        }

        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreateSessionXmlMetric(
            string metricPayload,
            XmlElement root)
        {
            // Reverses the AddSessionMetric payload: 0 is the GUID, 1 clips, 2 duration, 3 file
            // time, 4 pages, 5 bookmarks, 6 annotations, 7 pen serial and 8 T/F. A payload with
            // fewer than nine parts throws IndexOutOfRangeException.
            XmlElement metricElement = root.OwnerDocument.CreateElement("transferredSession");
            string[] metricParts = metricPayload.Split('|');

            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("penSerial");
            attribute.Value = metricParts[7];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("recordingGUID");
            attribute.Value = metricParts[0];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("audioClips");
            attribute.Value = metricParts[1];
            metricElement.Attributes.Append(attribute);

            // The duration field is copied as stored, with no unit conversion here.
            attribute = root.OwnerDocument.CreateAttribute("durationMillis");
            attribute.Value = metricParts[2];
            metricElement.Attributes.Append(attribute);

            // The value is the UTC Windows file time that AddSessionMetric wrote, copied
            // unchanged.
            attribute = root.OwnerDocument.CreateAttribute("recordedOnUTC");
            attribute.Value = metricParts[3];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("pageTransitions");
            attribute.Value = metricParts[4];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("bookmarks");
            attribute.Value = metricParts[5];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("annotatedPages");
            attribute.Value = metricParts[6];
            metricElement.Attributes.Append(attribute);

            // Receives the T or F text produced from the modifiedSession flag.
            attribute = root.OwnerDocument.CreateAttribute("penModified");
            attribute.Value = metricParts[8];
            metricElement.Attributes.Append(attribute);

            return metricElement;
        }

        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreatePrintXmlMetric(
            string metricPayload,
            XmlElement root, 
            MetricNames metricName)
        {
            // One printing element under root is reused, so the dotted and non-dotted counts
            // become two attributes of the same element.
            XmlElement metricElement = (XmlElement)root.SelectSingleNode("printing");
            if (metricElement == null){
                metricElement = root.OwnerDocument.CreateElement("printing");
            }
            // Any metric name other than the two print members adds nothing, and the element is
            // returned as found or as newly created.
            if (metricName == MetricNames.PrintDotted)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("timesPYOP");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.PrintNonDotted)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("timesNonDotted");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            return metricElement;
        }

        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreateViewXmlMetric(
            string metricPayload,
            XmlElement root, 
            MetricNames metricName)
        {
            // Follows the same pattern as printing: one shared viewChange element with one
            // attribute per View member.
            XmlElement metricElement = (XmlElement)root.SelectSingleNode("viewChange");
            if (metricElement == null)
            {
                metricElement = root.OwnerDocument.CreateElement("viewChange");
            }
            // Names that are not View members add no attribute.
            if (metricName == MetricNames.ViewApplicationManagerPage)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("appMgr");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.ViewDownloadManagerPage)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("downloadMgr");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.ViewNotebookPage)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("notebook");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.ViewOnlinePage)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("online");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.ViewSessionPage)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("session");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            return metricElement;
        }

        /// <summary>
        /// <param name="metricPayload">Metric to add</param>
        /// <param name="root">The root element that will be the parent of the metric </param>
        /// Create the XML metric for SYNCMETRICUPLOAD command
        /// </summary>
        public static XmlElement CreateSearchXmlMetric(
            string metricPayload,
            XmlElement root, 
            MetricNames metricName)
        {
            // A single searchRequested element is reused, so all three search counts share it.
            XmlElement metricElement = (XmlElement)root.SelectSingleNode("searchRequested");
            if (metricElement == null)
            {
                metricElement = root.OwnerDocument.CreateElement("searchRequested");
            }
            if (metricName == MetricNames.SearchAll)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("timesAll");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            // SearchCurrent is reported under timesOpen.
            if (metricName == MetricNames.SearchCurrent)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("timesOpen");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            if (metricName == MetricNames.SearchSelected)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute("timeSelected");
                attribute.Value = metricPayload;
                metricElement.Attributes.Append(attribute);
            }
            return metricElement;
        }

        /// <summary>
        /// Wraps the caller's launch-count payload in a new desktopLaunch element, under a times
        /// attribute.
        /// </summary>
        public static XmlElement CreateTimesLaunchedXmlMetric(
            string metricPayload,
            XmlElement root )
        {
            XmlElement metricElement = root.OwnerDocument.CreateElement("desktopLaunch");
           
            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("times");
            attribute.Value = metricPayload;
            metricElement.Attributes.Append(attribute);

            return metricElement;
        }

        /// <summary>
        /// Builds a new frameworks element whose installed attribute carries the stored Framework
        /// string unchanged.
        /// </summary>
        public static XmlElement CreateFrameworkXmlMetric(
            string metricPayload,
            XmlElement root)
        {
            XmlElement metricElement = root.OwnerDocument.CreateElement("frameworks");

            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("installed");
            attribute.Value = metricPayload;
            metricElement.Attributes.Append(attribute);

            return metricElement;
        }

        /// <summary>
        /// Builds a new gardetix element whose installed attribute carries the flag text as stored.
        /// </summary>
        public static XmlElement CreateGardetixXmlMetric(
            string metricPayload,
            XmlElement root)
        {
            XmlElement metricElement = root.OwnerDocument.CreateElement("gardetix");

            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("installed");
            attribute.Value = metricPayload;
            metricElement.Attributes.Append(attribute);

            return metricElement;
        }

        /// <summary>
        /// Reverses the AddPenDockMetric payload: 0 is the dock time as a UTC file time, 1 serial,
        /// 2 pen RTC, 3 firmware and 4 battery. Fewer than five parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static XmlElement CreatePenDockXmlMetric(
           string metricPayload,
           XmlElement root)
        {
            XmlElement metricElement = root.OwnerDocument.CreateElement("penDock");

            string[] metricParts = metricPayload.Split('|');

            XmlAttribute attribute = root.OwnerDocument.CreateAttribute("UTCofDock");
            attribute.Value = metricParts[0];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("serialNumber");
            attribute.Value = metricParts[1];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("RTCTimeOnPen");
            attribute.Value = metricParts[2];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("PenFWVersion");
            attribute.Value = metricParts[3];
            metricElement.Attributes.Append(attribute);

            attribute = root.OwnerDocument.CreateAttribute("BatteryLevel");
            attribute.Value = metricParts[4];
            metricElement.Attributes.Append(attribute);
            
            return metricElement;
        }

        /// <summary>
        /// Adds one row per dock. A null dock time falls back to DateTime.Now, which is converted
        /// to a UTC file time like the session date.
        /// </summary>
        public static void AddPenDockMetric(DateTime? penDockDateTime, string serialNumber, ulong penRTCTime, string firmwareVersion, string batteryLevel)
        {
            // pen dock info can allow us to determine offset in RTC time

            string metricPayload = string.Format("{0}|{1}|{2}|{3}|{4}", penDockDateTime.GetValueOrDefault(DateTime.Now).ToFileTimeUtc(), serialNumber, penRTCTime, firmwareVersion, batteryLevel);
            AddMetric(MetricNames.PenDock, metricPayload, MetricModel.MetricType.Single);
        }

        /// <summary>
        /// Overwrites the single Framework row instead of adding a new one.
        /// </summary>
        public static void AddFrameworkMetric(string value)
        {
            AddSingleStringMetric(MetricNames.Framework, value);
        }

        /// <summary>
        /// Stores the bool text in one GardeTixInstalled row and replaces any earlier value.
        /// </summary>
        public static void AddGardeTixInstalledMetric(bool installed)
        {
            AddFlagMetric(MetricNames.GardeTixInstalled, installed);
        }

        /// <summary>
        /// Adds one to the Archive counter, creating it at 0 first if it is absent, so the first
        /// call leaves 1.
        /// </summary>
        public static void AddArchiveMetric()
        {
            IncrementMetric(MetricNames.Archive, 1);
        }

        /// <summary>
        /// Keeps a separate counter for each export type. For example, calling
        /// AddExportSuccess("pdf") twice leaves ExportSuccess_pdf at 2.
        /// </summary>
        public static void AddExportSuccess(string metricType)
        {
            IncrementDynamicMetric(MetricNames.ExportSuccess, metricType, 1);
        }
        #endregion

        #region -- Internal Workings --
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="manager">Parent Database Manager</param>
        internal MetricsTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions) : 
            base(manager, MetricTableName, persistenceOptions)
        {
            // Subscribing here lets a corrupt table file be moved aside and reloaded instead of
            // failing the load.
            this.DatabaseLoadError += new DatabaseLoadErrorEvent(MetricsTable_DatabaseLoadError);
        }

        /// <summary>
        /// Renames the unreadable file to its old name plus _bad and the current tick count, so
        /// repeated failures keep separate copies. It then asks the base manager to reload and to
        /// ignore the failure. If the file does not exist, both ref flags keep the values the
        /// caller set.
        /// </summary>
        private void MetricsTable_DatabaseLoadError(ref bool tryReload, ref bool ignoreFailure, Exception e)
        {
            Logger.LogCategory("!!! Error loading metrics table, backing up bad table and resetting.", "MetricsTable");
            if (File.Exists(this.TableFullPath))
            {
                try
                {
                    File.Move(this.TableFullPath, this.TableFullPath + "_bad" + DateTime.Now.Ticks);
                    tryReload = true;
                    ignoreFailure = true;
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("Error on Database Load retry:" + ex.Message, "MetricsTable");
                    // If the rename fails, the reload is refused. ignoreFailure is left unchanged,
                    // so its incoming value decides what happens next.
                    tryReload = false;
                }
            }
        }

        /// <summary>
        /// Used to add single non-appendable string metrics
        /// </summary>
        public static void AddSingleStringMetric(MetricNames metricName, string value)
        {
            // Holding the lock across the lookup and the save stops two callers from both finding
            // no row and creating duplicates for the same name.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                string stringValue = Enum.GetName(typeof(MetricNames), metricName);
                MetricsTableQueries.QuerySelectMetricByName metricQuery = new MetricsTableQueries.QuerySelectMetricByName(stringValue);

                //check if we have this metric already
                ResultSet<MetricModel> rs = table.ExecuteQuery(metricQuery);
                MetricModel foundModel = null;

                if (!rs.HasData())
                {
                    // A new row is typed Value, which marks it as one overwritten string.
                    foundModel = table.CreateRow();
                    foundModel.Name = stringValue;
                    foundModel.MetricGroupType = MetricModel.MetricType.Value;
                    // string.ToString with a provider returns the same text. A null value throws
                    // here, before any row is saved.
                    foundModel.Value = value.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else if (rs.Rows.Count > 1)
                {
                    // More than one row for the name is refused with an exception, and nothing is
                    // written.
                    throw new NotSupportedException("Metrics table has multiple entries for same key during Single String (can only flag unique metric values)");
                }
                else
                {
                    foundModel = rs.GetFirstValue();
                    foundModel.Value = value.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                }

                // This same UpdateItem call saves both a newly created row and a changed existing
                // one.
                CreateInstance().UpdateItem(foundModel);
            }
        }

        // add and increment are separate to promote code readability,
        // and make sure they read from tables appropriately

        /// <summary>
        /// Used to add flags
        /// </summary>
        public static void AddFlagMetric(MetricNames metricName, bool flag)
        {
            // Follows the same find-or-create-and-overwrite steps as AddSingleStringMetric, but
            // types the row Flag.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                string stringValue = Enum.GetName(typeof(MetricNames), metricName);
                MetricsTableQueries.QuerySelectMetricByName metricQuery = new MetricsTableQueries.QuerySelectMetricByName(stringValue);

                //check if we have this metric already
                ResultSet<MetricModel> rs = table.ExecuteQuery(metricQuery);
                MetricModel foundModel = null;

                if (!rs.HasData())
                {
                    foundModel = table.CreateRow();
                    foundModel.Name = stringValue;
                    foundModel.MetricGroupType = MetricModel.MetricType.Flag;
                    // bool.ToString ignores the culture and gives True or False, so the stored
                    // text is the same on every locale.
                    foundModel.Value = flag.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else if (rs.Rows.Count > 1)
                {
                    throw new NotSupportedException("Metrics table has multiple entries for same key during flag (can only flag unique metric values)");
                }
                else
                {
                    foundModel = rs.GetFirstValue();
                    foundModel.Value = flag.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                }

                CreateInstance().UpdateItem(foundModel);
            }
        }

        /// <summary>
        /// Used to increment repeated actions
        /// </summary>
        public static void IncrementMetric(MetricNames metricName, int amount)
        {
            // The lock spans the read, parse and write, so two concurrent increments cannot both
            // read the same old value and lose a count.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                string stringValue = Enum.GetName(typeof(MetricNames), metricName);
                MetricsTableQueries.QuerySelectMetricByName metricQuery = new MetricsTableQueries.QuerySelectMetricByName(stringValue);

                //check if we have this metric already
                ResultSet<MetricModel> rs = table.ExecuteQuery(metricQuery);
                MetricModel foundModel = null;

                long parsedValue = 0;

                if (!rs.HasData())
                {
                    foundModel = table.CreateRow();
                    foundModel.Name = stringValue;
                    // New counters are typed Compound and start from 0, so the first increment
                    // stores the amount itself.
                    foundModel.MetricGroupType = MetricModel.MetricType.Compound;
                    parsedValue = 0;
                }
                else if (rs.Rows.Count > 1)
                {
                    throw new NotSupportedException("Metrics table has multiple entries for same key during increment (can only increment unique metric values)");
                }
                else
                {
                    foundModel = rs.GetFirstValue();

                    // An empty stored value counts as 0. Any other text that is not a 64-bit
                    // integer throws instead of being reset.
                    if (!string.IsNullOrEmpty(foundModel.Value) && !Int64.TryParse(foundModel.Value, out parsedValue))
                    {
                        throw new NotSupportedException("Attempt made to increment a metric ('" + metricName + "') which did not contain a number ('" + foundModel.Value + "').");
                    }
                    else if (String.IsNullOrEmpty(foundModel.Value))
                    {
                        parsedValue = 0;
                    }
                }

                // increment the value
                foundModel.Value = (parsedValue + amount).ToString();
                // For example, a stored "4" with amount 1 saves "5". A negative amount lowers the
                // count.
                CreateInstance().UpdateItem(foundModel);
            }
        }

        /// <summary>
        /// Works like IncrementMetric on the row named metric name, underscore and dynamicName. The
        /// difference is that several matching rows do not cause an exception here.
        /// </summary>
        public static void IncrementDynamicMetric(MetricNames metricName, string dynamicName, int amount)
        {
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                string stringValue = Enum.GetName(typeof(MetricNames), metricName);
                MetricsTableQueries.QuerySelectMetricByNameAndDynamic metricQuery = new MetricsTableQueries.QuerySelectMetricByNameAndDynamic(stringValue, dynamicName);

                //check if we have this metric already
                ResultSet<MetricModel> rs = table.ExecuteQuery(metricQuery);
                MetricModel foundModel = null;

                long parsedValue = 0;

                if (!rs.HasData())
                {
                    foundModel = table.CreateRow();
                    // The stored name must match the query's joined form exactly. Otherwise the
                    // next lookup would miss this row and start a new counter.
                    foundModel.Name = stringValue + "_" + dynamicName;
                    foundModel.MetricGroupType = MetricModel.MetricType.Compound;
                    parsedValue = 0;
                }
                else
                {
                    // rows stored before this lookup matched their name hold one count each: count on in the first
                    foundModel = rs.GetFirstValue();

                    // Uses the same parse rule as IncrementMetric: empty means 0, and non-numeric
                    // text throws.
                    if (!string.IsNullOrEmpty(foundModel.Value) && !Int64.TryParse(foundModel.Value, out parsedValue))
                    {
                        throw new NotSupportedException("Attempt made to increment a metric ('" + metricName + "') which did not contain a number ('" + foundModel.Value + "').");
                    }
                    else if (String.IsNullOrEmpty(foundModel.Value))
                    {
                        parsedValue = 0;
                    }
                }

                // increment the value
                foundModel.Value = (parsedValue + amount).ToString();
                CreateInstance().UpdateItem(foundModel);
            }
        }

         
        /// <param name="srcUTCTime"></param>
        /// <returns>time in milliseconds from 1970</returns>
        public static long ConvertUTCto1970(DateTime srcUTCTime)
        {
            // The epoch is built with Unspecified kind, and Subtract ignores Kind, so the caller
            // must pass a UTC value to get true UTC milliseconds.
            DateTime srcDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            TimeSpan ts = srcUTCTime.Subtract(srcDate);
            // Math.Abs makes times before 1970 return their positive distance from it, so one day
            // after and one day before the epoch both give 86400000. The cast drops fractional
            // milliseconds.
            long millisFrom1970 = (long)(Math.Abs(ts.TotalMilliseconds));
            return millisFrom1970;
        }

        /// <summary>
        /// Adds a single metric
        /// </summary>
        private static void AddMetric(MetricNames metricName, string value, MetricModel.MetricType groupType)
        {
            // No lookup happens, so every call adds a new row even when a row with the same name
            // exists. This suits event records such as sessions and pen docks.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                string stringValue = Enum.GetName(typeof(MetricNames), metricName);

                MetricModel newModel = table.CreateRow();

                newModel.Name = stringValue;
                
                newModel.Value = value;
                newModel.MetricGroupType = groupType;

                CreateInstance().UpdateItem(newModel);
            }
          
        }

        /// <summary>
        /// Deletes metrics up to the ID specified (inclusive)
        /// </summary>
        /// <param name="lastID">Highest id to delete</param>
        public static void DeleteMetricsUpTo(long lastID)
        {
            // Holding the lock means no other write in this class runs between reading all rows
            // and saving the marks.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = CreateInstance();

                ResultSet<MetricModel> rs = table.ExecuteQuery(new SingleTableSelectAll());

                if (rs.HasData())
                {
                    foreach (MetricModel model in rs.Rows.Values)
                    {
                        // Rows are only flagged here. With lastID 10, rows 1 to 10 get IsDeleting,
                        // and rows 11 onward go back unchanged in the same UpdateItems call.
                        if (model.ID <= lastID)
                            model.IsDeleting = true;
                    }
                }

                CreateInstance().UpdateItems(rs.Rows);
            }
        }

        /// <summary>
        /// Returns all rows of the metrics table
        /// </summary>
        /// <returns></returns>
        public static ResultSet<MetricModel> GetAllRows()
        {
            // The lock is released on return, so the caller uses the result set while other
            // writers may already be changing the table.
            lock (MetricsTable._deleteLock)
            {
                MetricsTable table = MetricsTable.CreateInstance();
                ResultSet<MetricModel> results = table.ExecuteQuery(new SingleTableSelectAll());

                return results;
            }
        }
        #endregion

        #region -- Instance Factory --

        /// <summary>
        /// Returns a metrics table instance
        /// </summary>
        public new static MetricsTable CreateInstance(DatabaseManager manager)
        {
            // The new modifier hides the base factory so callers get a result typed as
            // MetricsTable, and both overloads delegate to the base.
            return SingleTableManager<MetricModel, MetricsTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Returns a metrics table instance
        /// </summary>
        public new static MetricsTable CreateInstance()
        {
            // Every method here uses this parameterless form, once to query and again for each
            // save.
            return SingleTableManager<MetricModel, MetricsTable>.CreateInstance();
        }

        #endregion
    }
}
