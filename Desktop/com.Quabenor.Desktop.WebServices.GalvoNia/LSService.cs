/*
 * Declares a typed XML-RPC client contract in which every call goes to the single remote method
 * ld.submitAction, sending an action string and a request header object and reading back a result
 * object. Callers pick the overload by the header type they pass, and the declared return type
 * tells XML-RPC.NET which type to build from the response.
 */
using CookComputing.XmlRpc;
namespace com.Quabenor.Desktop.WebServices.GalvoNia {
    /// <summary>
    /// Extending IXmlRpcProxy lets a proxy generated by XmlRpcProxyGen expose settings such as Url
    /// and Timeout alongside these calls.
    /// </summary>
    public interface ISubmitUserServiceAction : CookComputing.XmlRpc.IXmlRpcProxy {
        
        /// <summary>
        /// The action string is sent as the first XML-RPC parameter and the header as the second.
        /// </summary>
        [XmlRpcMethod("ld.submitAction")]
        DownloadUserCertificateResults SubmitUserServiceAction(string action, DownloadUserCertificateHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        LoginResults SubmitUserServiceAction(string action, LoginHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        LogoutResults SubmitUserServiceAction(string action, LogoutHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        ChangePasswordResults SubmitUserServiceAction(string action, ChangePasswordHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        GetStorageQuotaResults SubmitUserServiceAction(string action, GetStorageQuotaHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        CheckForPenApplicationsResults SubmitUserServiceAction(string action, CheckForPenApplicationsHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        CreateAccountResults SubmitUserServiceAction(string action, CreateAccountHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        ForgotPasswordResults SubmitUserServiceAction(string action, ForgotPasswordHeader paramList);
        /// <summary>
        /// Every overload shares the same remote name and differs only in its parameter and return
        /// types, so supporting a new action here means declaring another header and result pair.
        /// </summary>
        [XmlRpcMethod("ld.submitAction")]
        GetNotificationsResults SubmitUserServiceAction(string action, GetNotificationsHeader paramList);
    }
}
