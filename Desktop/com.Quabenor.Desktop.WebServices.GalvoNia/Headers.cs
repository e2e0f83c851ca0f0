using System.ComponentModel;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	public class LoginHeader : StandardHeader
	{
		[Category("Params")]
		public string password { get; set; }
		[Category("Params")]
		public string existingToken { get; set; }
	}

	public class LogoutHeader : StandardHeader
	{
	}

	public class ChangePasswordHeader : StandardHeader
	{
	}

	public class GetStorageQuotaHeader : StandardHeader
	{
	}

	public class ForgotPasswordHeader : StandardHeader
	{
	}

	public class DownloadUserCertificateHeader : StandardHeader
	{
	}

	public class CheckForPenApplicationsHeader : StandardHeader
	{
	}

	public class GetNotificationsHeader : StandardHeader
	{
	}

	public class UploadFileHeader : StandardHeader
	{
		[Category("Params")]
		public string type { get; set; }
		[Category("Params")]
		public string filePathToUpload { get; set; }
	}

	public class CheckForDesktopUpdatesHeader : StandardHeader
	{
		[Category("Params")]
		public string platform { get; set; }
	}

	public class BeginPenRegistrationHeader : StandardHeader
	{
		[Category("Params")]
		public string penSerial { get; set; }
		[Category("Params")]
		public string penName { get; set; }
	}

	public class CompletePenRegistrationHeader : StandardHeader
	{
		[Category("Params")]
		public string penSerial { get; set; }
		[Category("Params")]
		public string penName { get; set; }
	}

	public class BeginUnregisterPenHeader : StandardHeader
	{
		[Category("Params")]
		public string penSerial { get; set; }
	}

	public class CompleteUnregisterPenHeader : StandardHeader
	{
		[Category("Params")]
		public string penSerial { get; set; }
	}
}
