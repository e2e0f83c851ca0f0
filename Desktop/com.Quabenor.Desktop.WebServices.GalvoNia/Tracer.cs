/*
 * Copies raw XML-RPC request and response streams into files when attached to a proxy. OnRequest
 * and OnResponse each check their own flag and hand the stream, a direction label and the request
 * number to DumpStream.
 */
using System;
using System.IO;
using System.Text;
using CookComputing.XmlRpc;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	internal class Tracer : XmlRpcLogger
	{
		private string _outputFolder;
		private bool _saveRequests;
		private bool _saveResponses;

		protected override void OnRequest(object sender, XmlRpcRequestEventArgs e)
		{
			if (!_saveRequests)
				return; // nothing to do
			DumpStream(e.RequestStream, "REQUEST", e.RequestNum.ToString());
		}
		protected override void OnResponse(object sender, XmlRpcResponseEventArgs e)
		{
			if (!_saveResponses)
				return; // nothing to do

			DumpStream(e.ResponseStream, "RESPONSE", e.RequestNum.ToString());
		}

		public Tracer(string outputFolder, bool saveRequests, bool saveResponses)
		{
			_outputFolder = outputFolder;
			_saveRequests = saveRequests;
			_saveResponses = saveResponses;
		}

		/// <summary>
		/// Dump the contents of an input stream into a local file, then
		/// restore the stream so the caller can read it without noticing
		/// we've read it.
		/// </summary>
		private void DumpStream(
			Stream stm, string header, string call)
		{
			// File names combine a seconds-resolution timestamp, the request number and the label,
			// so a second write with all three equal replaces the earlier file.
			string now = DateTime.Now.ToString("yyyyMMdd-HHmmss");
			string filename = String.Format("XMLRPC_{0}_{1}_{2}.xml", now, call, header);
			filename = Path.Combine(_outputFolder, filename);
			// Exceptions in here, including folder creation or write failures, are discarded, so a
			// failed dump does not reach the XML-RPC call.
			try
			{
				if (!Directory.Exists(_outputFolder))
					Directory.CreateDirectory(_outputFolder);
				// Output is written as UTF-16 (Encoding.Unicode), whatever encoding the message
				// itself uses.
				using (FileStream fout = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
					using (StreamWriter wtr = new StreamWriter(fout, Encoding.Unicode) { AutoFlush = false })
					{
						// Rewinds so the whole message is copied, whatever position the stream was
						// left at.
						stm.Position = 0;
						TextReader rdr = new StreamReader(stm);
						string line = rdr.ReadLine();
						while (line != null)
						{
							wtr.WriteLine(line);
							line = rdr.ReadLine();
						}
					}
			}
			catch (Exception)
			{

			}
		}
	}
}
