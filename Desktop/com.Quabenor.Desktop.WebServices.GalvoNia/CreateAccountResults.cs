/*
 * Adds nothing to LoginResults; GalvoNia.CreateAccount returns this type.
 */
using CookComputing.XmlRpc;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	public class CreateAccountResults : LoginResults
	{
	}
}
