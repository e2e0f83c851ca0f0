/*
 * Extends StandardHeader with one penSerial string under Params, which
 * GalvoNia.DownloadPenCertificate sends.
 */
using System.ComponentModel;
using CookComputing.XmlRpc;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	public class DownloadPenCertificateHeader : StandardHeader
	{
		#region Properties (1) 

		[Category("Params")]
		public string penSerial { get; set; }

		#endregion Properties 
	}
}
