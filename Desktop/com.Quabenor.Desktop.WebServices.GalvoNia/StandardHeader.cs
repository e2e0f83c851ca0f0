namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
	public class StandardHeader
	{
		public string desktopUser { get; set; }
		public string desktopCulture { get; set; }
		public string desktopGUID { get; set; }
		public string desktopVersion { get; set; }
		public string userToken { get; set; }
		public string desktopApplication { get; set; }
	}

	public class StandardResults
	{
		public int? returnCode { get; set; }
		public string serverMessage { get; set; }
	}
}
