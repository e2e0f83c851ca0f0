/*
 * Adds email and password strings, grouped under the Params category, to the StandardHeader
 * fields.
 */
using System.ComponentModel;
using CookComputing.XmlRpc;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
    public class CreateAccountHeader : StandardHeader
    {
		[Category("Params")]
		public string email { get; set; }

		[Category("Params")]
		public string password { get; set; }
	}
}
