/*
 * Gathers stored usage metrics into an XML file and uploads it once per run in the background.
 * UploadMetricsAsync queues UploadMetrics on a below-normal-priority pool thread. Under a lock,
 * that method writes a temp file through CreateMetricsFile, sends it through FileUploadService
 * and, on success, deletes rows from MetricsTable up to the last ID written. CreateMetricsFile
 * builds sender and platform headers, then calls WriteMetricEntry for each row, which maps the
 * metric's name to a MetricsTable serializer. _uploadDone is set only after a successful upload,
 * so a later call can retry an empty or failed attempt.
 */
#region Namespaces

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Threads;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using System.Windows.Forms;

#endregion

namespace com.Quabenor.Desktop.Controllers
{
	/// <summary>
	/// MetricsController
	/// </summary>
	public static class MetricsController
	{
		#region Constants and Data Types

		private const string LogCategory = "MetricsController";

		#endregion

		#region Private Fields

		/// <summary>
		/// Set only at the end of UploadMetrics, and read and written only inside the _uploadLock
		/// block.
		/// </summary>
		private static Boolean _uploadDone;

		#endregion

		//--------------------------------------------------------------------------------
		#region Public API

		/// <summary>
		/// Start a background thread to upload our metrics
		/// </summary>
		/// <preconditions>Active network connection for upload to succeed</preconditions>
		public static void UploadMetricsAsync()
		{
			// Spin the metrics upload off into a new thread.
			CurrentCultureThreadPool.CultureQueueUserWorkItem(a => UploadMetrics(), ThreadPriority.BelowNormal);
		}

		#endregion

		#region Private Methods
		// ----------------------------------------------------------------------
		private static Object _uploadLock = new Object();
		private static void UploadMetrics()
		{
			// Serializes concurrent calls so two pool threads never build, send and delete metrics
			// at the same time; a second caller waits, then returns early if the first succeeded.
			lock (_uploadLock)
			{
				// Call UploadMetrics only once
				if (_uploadDone)
					return;

				// Starts empty so the finally block can tell whether a temp file was ever created.
				String metricsTempFileName = "";
				try
				{
					// Create the new file in temp folder
					metricsTempFileName = Path.GetTempFileName();
					Logger.LogCategory("Creating metrics file: " + metricsTempFileName, LogCategory);

					// A null result means no entry was written successfully or the file could not
					// be saved; otherwise it is the ID of the last entry written.
					long? lastMetric = CreateMetricsFile(metricsTempFileName);

					if (lastMetric != null)
					{
						Logger.LogCategory("Metrics created, last ID=" + lastMetric, LogCategory);
					}
					else
					{
						Logger.LogCategory("Unable to generate any metrics, skipping upload", LogCategory);
						// We're done. Remove the pristine metrics file we just created.
						// It contains no data.
						if (File.Exists(metricsTempFileName))
						{
							try
							{
								File.Delete(metricsTempFileName);
							}
							catch (Exception e)
							{
								Logger.LogCategory("Unable to delete skelton temp metrics file: " + e.Message + ", leaving...",
								                   LogCategory);
							}
						}
						// Leaves _uploadDone false, so a later call tries again; the finally block
						// still runs but finds the file already gone.
						return;
					}

					Logger.LogCategory("Uploading metrics file: " + metricsTempFileName, LogCategory);
					if (!FileUploadService.UploadFile(metricsTempFileName, WebServicesService.UploadFileType.DesktopDataMetrics))
					{
						Logger.LogCategory("Uploading metrics file failed (2)", LogCategory);
						// Returns without setting _uploadDone and without deleting any rows, so
						// the same metrics are sent on the next attempt.
						return;
					}

					// Rows are removed only after a successful upload, bounded by the last ID
					// actually written to the file.
					Logger.LogCategory("Uploading metrics file success, cleaning up metrics", LogCategory);

					// Clear metrics that was recorded on or prior to this version
					MetricsTable.DeleteMetricsUpTo(lastMetric.Value);
				}
				catch (Exception e)
				{
					Logger.LogCategory("UploadMetrics threw: " + e.Message, LogCategory);
					// Any exception, including one from the upload or the delete, ends the attempt
					// without setting _uploadDone.
					return;
				}
				finally
				{
					// Remove the temp metrics file.
					if (!String.IsNullOrEmpty(metricsTempFileName) && File.Exists(metricsTempFileName))
					{
						try
						{
							// Runs on every exit path, including the early returns, so the temp
							// file is removed whether or not the upload succeeded; failures here
							// are ignored.
							File.Delete(metricsTempFileName);
						}
						catch (Exception)
						{
							// don't worry about it
						}
					}
				}
				// ----------------------------------------------------------------------
				// WE'RE DONE NOW
				_uploadDone = true;
			}
		}

		/// <summary>
		/// Serializes one metric as a child of root and gives it an ID attribute. A name like
		/// 'ExportSuccess_pdf' splits into the enum name 'ExportSuccess' and the suffix 'pdf'.
		/// Without an underscore the whole name is the enum name and the suffix stays 'unknown'.
		/// Only ExportSuccess uses the suffix.
		/// </summary>
		public static void WriteMetricEntry(MetricModel metric, XmlElement root)
		{
			String item = metric.Name;
			String metricName = "unknown";

			// There can be a suffix to the metric (somename_somesuffix).  If there is, get the metric
			// and suffix separately
			if (metric.Name.Contains("_"))
			{
				string[] strings = metric.Name.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
				item = strings[0];
				metricName = strings[1];
			}

			// Enum.Parse throws ArgumentException for a name that is not a MetricNames member;
			// CreateMetricsFile catches and logs it, then moves to the next metric.
			MetricsTable.MetricNames m = (MetricsTable.MetricNames)Enum.Parse(typeof(MetricsTable.MetricNames), item);

			XmlElement metricItem;
			switch (m)
			{
				case MetricsTable.MetricNames.PrintDotted:
				case MetricsTable.MetricNames.PrintNonDotted:
					metricItem = MetricsTable.CreatePrintXmlMetric(metric.Value, root, m);
					break;

				case MetricsTable.MetricNames.ViewSessionPage:
				case MetricsTable.MetricNames.ViewNotebookPage:
				case MetricsTable.MetricNames.ViewOnlinePage:
				case MetricsTable.MetricNames.ViewApplicationManagerPage:
				case MetricsTable.MetricNames.ViewDownloadManagerPage:
					metricItem = MetricsTable.CreateViewXmlMetric(metric.Value, root, m);
					break;

				case MetricsTable.MetricNames.SearchCurrent:
				case MetricsTable.MetricNames.SearchAll:
				case MetricsTable.MetricNames.SearchSelected:
					metricItem = MetricsTable.CreateSearchXmlMetric(metric.Value, root, m);
					break;

				case MetricsTable.MetricNames.TimesLaunched:
					metricItem = MetricsTable.CreateTimesLaunchedXmlMetric(metric.Value, root);
					break;

				case MetricsTable.MetricNames.PenDock:
					metricItem = MetricsTable.CreatePenDockXmlMetric(metric.Value, root);
					break;

				case MetricsTable.MetricNames.TransferredSession:
					metricItem = MetricsTable.CreateSessionXmlMetric(metric.Value, root);
					break;

				case MetricsTable.MetricNames.ExportSuccess:
					metricItem = MetricsTable.CreateExportXmlMetric(metric.Value, root, metricName);
					break;

				case MetricsTable.MetricNames.GardeTixInstalled:
					metricItem = MetricsTable.CreateGardetixXmlMetric(metric.Value, root);
					break;

				case MetricsTable.MetricNames.Archive:
					metricItem = MetricsTable.CreateArchiveXmlMetric(metric.Value, root);
					break;

				case MetricsTable.MetricNames.Framework:
					metricItem = MetricsTable.CreateFrameworkXmlMetric(metric.Value, root);
					break;

					// Throw an exception
				default:
					// Names that parse but have no serializer also throw, and CreateMetricsFile
					// skips them the same way.
					throw new ArgumentOutOfRangeException("metric", "metric value '" + m + "' not serializable");
			}

			// When a serializer returns null nothing is added here, yet the caller still counts
			// the metric as written and advances lastID.
			if (metricItem == null) return;

			root.AppendChild(metricItem);
			// The ID attribute goes on the metric element, not on root, and the owner document is
			// needed to create it.
			XmlAttribute attrib = root.OwnerDocument.CreateAttribute("ID");
			attrib.Value = metric.ID.ToString();
			metricItem.Attributes.Append(attrib);
		}

		public static long? CreateMetricsFile(String fileName)
		{
			ResultSet<MetricModel> rs = MetricsTable.GetAllRows();

			return CreateMetricsFile(rs.Rows, fileName);
		}

		/// <summary>
		/// Builds a MetricsData document with Sender and Platform headers and an Items element that
		/// holds the metrics. totalCount counts every metric attempted, including ones whose entry
		/// failed. startItemID is the first key seen, and endItemID is the last key written without
		/// an exception. Returns that last key, or null when metrics is null or empty, every entry
		/// failed, or the folder or file cannot be written.
		/// </summary>
		public static long? CreateMetricsFile(IDictionary<long, MetricModel> metrics, String filename)
		{
			XmlDocument xmldoc = new XmlDocument();
			XmlElement metricsData = xmldoc.CreateElement("MetricsData");
			long count = 0;
			long? firstID = null, lastID = null;
			XmlAttribute attrib = xmldoc.CreateAttribute("metricsVersion");
			attrib.Value = "2.0";
			metricsData.Attributes.Append(attrib);

			XmlElement el = xmldoc.CreateElement("Sender");
			metricsData.AppendChild(el);
			attrib = xmldoc.CreateAttribute("name");
			attrib.Value = "LD";
			el.Attributes.Append(attrib);
			attrib = xmldoc.CreateAttribute("platform");
			attrib.Value = "Win";
			el.Attributes.Append(attrib);
			attrib = xmldoc.CreateAttribute("version");
			attrib.Value = "2.0";
			el.Attributes.Append(attrib);
			attrib = xmldoc.CreateAttribute("identifier");
			attrib.Value = SystemTable.GetSystemData().InstallationGUID.ToString();
			el.Attributes.Append(attrib);

			XmlElement MetricsItems = xmldoc.CreateElement("Items");

			el = xmldoc.CreateElement("Platform");
			metricsData.AppendChild(el);
			attrib = xmldoc.CreateAttribute("name");
			attrib.Value = "Windows";
			el.Attributes.Append(attrib);
			attrib = xmldoc.CreateAttribute("version");
			attrib.Value = Environment.OSVersion.VersionString;
			el.Attributes.Append(attrib);
			attrib = xmldoc.CreateAttribute("locale");
			attrib.Value = Thread.CurrentThread.CurrentUICulture.Name;
			el.Attributes.Append(attrib);

			// Create all the sub-tags
			if ((metrics != null) && (metrics.Count > 0))
			{
				foreach (KeyValuePair<long, MetricModel> metric in metrics)
				{
					// Keep track of range of metrics returned.
					if (!firstID.HasValue)
					{
						firstID = metric.Key;
					}

					count++;
					try
					{
						WriteMetricEntry(metric.Value, MetricsItems);

						// Record the latest metric written successfully to the file.
						lastID = metric.Key;
					}
					catch (Exception e)
					{
						// Unable to write metric. log the error and continue.
						Logger.LogCategory("Problem creating metric entry '" + metric.Value.Name + "' for file. " + e.Message, LogCategory);
					}
				}
			}

			attrib = xmldoc.CreateAttribute("totalCount");
			attrib.Value = count.ToString();

			MetricsItems.Attributes.Append(attrib);

			// When no entry succeeded, lastID stays null, so the range attributes are left out and
			// the file holds only headers.
			if (firstID.HasValue && lastID.HasValue && count > 0)
			{
				attrib = xmldoc.CreateAttribute("startItemID");
				attrib.Value = firstID.Value.ToString();
				MetricsItems.Attributes.Append(attrib);

				attrib = xmldoc.CreateAttribute("endItemID");
				attrib.Value = lastID.Value.ToString();
				MetricsItems.Attributes.Append(attrib);
			}


			metricsData.AppendChild(MetricsItems);
			xmldoc.AppendChild(metricsData);

			String dirName = Path.GetDirectoryName(filename);
			if (!Directory.Exists(dirName))
			{
				try
				{
					Directory.CreateDirectory(dirName);
				}
				catch (Exception e)
				{
					Logger.LogCategory("Unable to create folder ('" + dirName + "') for metrics file.", "METRICS");
					Logger.LogError(e);
					return null;
				}
			}

			try
			{
				xmldoc.Save(filename);
			}
			catch (Exception e)
			{
				Logger.LogCategory("Unable to save metrics file", "METRICS");
				Logger.LogError(e);
				return null;
			}

			return lastID;
		}

		#endregion

	}
}
