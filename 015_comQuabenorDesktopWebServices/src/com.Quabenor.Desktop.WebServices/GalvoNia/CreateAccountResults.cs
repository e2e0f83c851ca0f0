using CookComputing.XmlRpc;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
}
