namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	public class LoginResults : StandardResults
	{
		public string token { get; set; }
		public string uniqueID { get; set; }
		public string userCertificate { get; set; }
		public string communityURL { get; set; }
		public string appStoreURL { get; set; }
	}

	public class DownloadPenCertificateResults : StandardResults
	{
		public string penCertificate { get; set; }
	}

	public class BeginPenRegistrationResults : StandardResults
	{
		public string URL { get; set; }
	}

	public class CompletePenRegistrationResults : StandardResults
	{
	}

	public class BeginUnregisterPenResults : StandardResults
	{
	}

	public class CompleteUnregisterPenResults : StandardResults
	{
	}

	public class UploadFileResults : StandardResults
	{
		public string uploadLocation { get; set; }
	}

	public class DownloadUserCertificateResults : StandardResults
	{
	}

	public class ChangePasswordResults : StandardResults
	{
	}

	public class GetStorageQuotaResults : StandardResults
	{
	}

	public class ForgotPasswordResults : StandardResults
	{
	}

	public class CheckForPenApplicationsResults : StandardResults
	{
		public PenApplication[] penApps { get; set; }
	}

	public class CheckForDesktopUpdatesResults : StandardResults
	{
		public string newVersion { get; set; }
		public bool? mandatory { get; set; }
		public string URL { get; set; }
	}

	public class GetNotificationsResults : StandardResults
	{
		public enum NotificationType
		{
			PEN_UNREGISTRATION
		}

		public class Notification
		{
			public string notification { get; set; }
			public string payload { get; set; }
		}

		public Notification[] dictArray { get; set; }
	}

	public class PenApplication
	{
		public string downloadName { get; set; }
		public string downloadGUID { get; set; }
		public string downloadURL { get; set; }
		public string infoURL { get; set; }
		public string downloadDescription { get; set; }
		public string productId { get; set; }
		public string productVersion { get; set; }
		public string penTypes { get; set; }
		public string penLocale { get; set; }
		public bool isSystemSoftware { get; set; }
	}
}
