using System.Collections.Generic;

namespace com.Quabenor.Desktop.Plugins
{
	/// <summary>
	/// Abstract class for each Extract Desktop plugin.
	/// </summary>
	abstract public class ExtractPlugin
	{
		#region Abstract Methods

		/// <returns>The relative order <seealso cref="ProcessExtractedData(PenDataExtractedArgs)"/>
		/// will be called in processing for this plugin.</returns>
		protected abstract int GetProcessOrder();

		/// <returns>A title that can be used to explain this plugin.</returns>
		abstract public string GetPluginTitle();

		/// <returns>A unique plugin identifier.</returns>
		abstract public string GetUniqueIdentifier();
		
		/// <summary>
		/// After the INK and MDB portions of an extract are processed this
		/// method will be called.  It will only be called if CheckPluginWantsToProcess indicates 
		/// the plugin wants it for the data being processed.
		/// </summary>
		/// <param name="args">Extraction information, paths to downloaded data, etc...</param>
		/// <returns>True if data processed, false otherwise.</returns>
		abstract public bool ProcessExtractedData(PenDataExtractedArgs args);

		/// <summary>
		/// This method is called to determine if a plugin will eventually need to used the 
		/// passed in extraction data.
		/// </summary>
		/// <param name="dataAvailable">Available extraction data.</param>
		/// <param name="errorHandlingMethod">Indicates what system should do if an error occurs with
		/// process extraction.</param>
		abstract protected bool CheckPluginWantsToProcess(ExtractionDataAvailable dataAvailable, out ExtractionErrorHandlingMethod errorHandlingMethod, out string relativeStorageFile, out List<string> dependencies);
		#endregion

		#region Virtual Methods

		/// <summary>
		/// Implemented if the class wants to specify custom text for when the extract starts.
		/// </summary>
		/// <param name="dataAvailable">What is available to the plugin.</param>
		/// <returns>Custom text if desired, null otherwise.</returns>
		public virtual string GetSyncItemStartExtractMessage(ExtractionDataAvailable dataAvailable)
		{
			// Null means this plugin has no custom start-extract text.
			return (null);
		}

		/// <summary>
		/// Implemented if the class wants to specify custom text for when the process begins.
		/// </summary>
		/// <param name="dataAvailable">What is available to the plugin.</param>
		/// <returns>Custom text if desired, null otherwise.</returns>
		public virtual string GetSyncItemStartProcessMessage(ExtractionDataAvailable dataAvailable)
		{
			// Null means this plugin has no custom start-process text.
			return (null);
		}
		
		#endregion

		/// <summary>
		/// Called by system during startup.
		/// The definition for the extraction data is passed in which will include all INK
		/// files that are available to use for this plugin.
		/// 
		/// The return is fully populated information about how this plugin wants to process
		/// the passed in data.
		/// </summary>
		public DataExtractionPluginRequest GetPluginProcessInformation(ExtractionDataAvailable dataAvailable)
		{
			DataExtractionPluginRequest request = new DataExtractionPluginRequest(this);
			request.DataToProcess = dataAvailable;

			ExtractionErrorHandlingMethod errorHandlingMethod;
			string tempFile;
			List<string> dependencies;

			// The out values are stored even when this returns false, so a declined request still
			// carries the error method, file and dependencies the plugin set.
			request.ExtractData = this.CheckPluginWantsToProcess(dataAvailable, out errorHandlingMethod, out tempFile, out dependencies);

			// A plugin may leave dependencies null; it becomes an empty list so Dependencies on
			// the request is never null.
			request.Dependencies = (null != dependencies ? dependencies : new List<string>());
			request.ExtractionErrorHandlingMethod = errorHandlingMethod;
			// The relativeStorageFile out value is stored unchanged, including null.
			request.RelativeTempTransferFile = tempFile;
			// Read on every call and not cached, so an override's current value goes into each new
			// request.
			request.ProcessOrder = GetProcessOrder();

			return (request);
		}
	}
}
