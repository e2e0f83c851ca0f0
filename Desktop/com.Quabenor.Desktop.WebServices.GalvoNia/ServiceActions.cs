using CookComputing.XmlRpc;
namespace com.Quabenor.Desktop.WebServices.GalvoNia {
    public interface ISubmitPenServiceAction : IXmlRpcProxy {
        [XmlRpcMethod("ld.submitAction")]
        DownloadPenCertificateResults SubmitPenServiceAction(string action, DownloadPenCertificateHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        BeginPenRegistrationResults SubmitPenServiceAction(string action, BeginPenRegistrationHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        CompletePenRegistrationResults SubmitPenServiceAction(string action, CompletePenRegistrationHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        BeginUnregisterPenResults SubmitPenServiceAction(string action, BeginUnregisterPenHeader paramList);
        [XmlRpcMethod("ld.submitAction")]
        CompleteUnregisterPenResults SubmitPenServiceAction(string action, CompleteUnregisterPenHeader paramList);
    }

    public interface ISubmitFileServiceAction : IXmlRpcProxy {
        [XmlRpcMethod("ld.submitAction")]
        UploadFileResults SubmitFileServiceAction(string action, UploadFileHeader paramList);
    }

    public interface ISubmitApplicationServiceAction : IXmlRpcProxy {
        [XmlRpcMethod("ld.submitAction")]
        CheckForDesktopUpdatesResults SubmitApplicationServiceAction(string action, CheckForDesktopUpdatesHeader paramList);
    }
}
