/*
 * Sends XML-RPC actions to four services that share one base address set by Initialize. Each
 * public call builds a fresh proxy with XmlRpcProxyGen. SetProxyParameters then picks the service
 * URL from the proxy's interface and applies keep-alive, encoding, timeout and optional tracing.
 * The call then submits the ActionType name together with the caller's header. The static fields
 * are shared by every call, so Initialize must run before any service method, or the endpoint
 * getters throw InvalidOperationException. Each call makes up to three attempts and retries only
 * on XmlRpcException.
 */
using System;
using System.IO;
using System.Text;
using CookComputing.XmlRpc;
using System.Security.Cryptography.X509Certificates;

namespace com.Quabenor.Desktop.WebServices.GalvoNia
{
  	public static class GalvoNia
	{
		#region Enums (1)

		/// <summary>
		/// Each member's name is sent as the action string through ToString, so renaming or
		/// recasing a member changes what the server receives; for example, login sends "login".
		/// </summary>
		public enum ActionType
		{
			downloadPenCertificate,
			beginPenRegistration,
			completePenRegistration,
			unRegisterPen,
			completeUnRegisterPen,
			uploadFile,
			downloadUserCertificate,
			login,
			logout,
			changePassword,
			getStorageQuota,
			checkForPenApplications,
			createAccount,
			forgotPassword,
			getNotification,
			checkForDesktopUpdates
		}

		#endregion Enums

		#region Fields (6)

		/// <summary>
		/// These three are set only by Initialize and are read by setupDebug each time a proxy is
		/// configured.
		/// </summary>
		private static bool _saveRequests;
		private static bool _saveResponses;
		private static string _saveFolder;
		/// <summary>
		/// Copied onto each new proxy's Timeout in SetProxyParameters; 30000 stays in effect until
		/// the Timeout property changes it.
		/// </summary>
		static int _timeout = 30000;
		/// <summary>
		/// Number of guarded attempts in each retry loop; with the final unguarded attempt, a
		/// request goes out at most _retries + 1 = 3 times.
		/// </summary>
		static readonly int _retries = 2;
		/// <summary>
		/// Starts empty, so every endpoint getter throws until Initialize stores a value ending in
		/// '/'.
		/// </summary>
		static string _serverEndpoint = string.Empty;

		#endregion Fields

		#region Properties (5)

		/// <summary>
		/// A new value reaches only proxies configured after the set, because SetProxyParameters
		/// copies it at build time.
		/// </summary>
		public static int Timeout
		{
			get { return _timeout; }
			set { _timeout = value;}
		}

		/// <summary>
		/// Server endpoint for Pen Service (".../PenService")
		/// </summary>
		private static string PenServiceServerEndpoint
		{
			get
			{
				// Each endpoint getter validates first and then appends its service name to the
				// slash-terminated base; for example, base "svc/" gives "svc/PenService".
				ValidateServerEndPoint();
				return _serverEndpoint + "PenService";
			}
		}

		/// <summary>
		/// Server endpoint for File Service (".../FileService")
		/// </summary>
		private static string FileServiceServerEndpoint
		{
			get
			{
				ValidateServerEndPoint();
				return _serverEndpoint + "FileService";
			}
		}

		/// <summary>
		/// Server endpoint for User Service (".../UserService")
		/// </summary>
		private static string UserServiceServerEndpoint
		{
			get
			{
				ValidateServerEndPoint();
				return _serverEndpoint + "UserService";
			}
		}

		/// <summary>
		/// Server endpoint for Application Service (".../ApplicationService")
		/// </summary>
		private static string ApplicationServiceServerEndpoint
		{
			get
			{
				ValidateServerEndPoint();
				return _serverEndpoint + "ApplicationService";
			}
		}

		#endregion Properties

		#region Methods (18)

		// Public Methods (17)

		public static void Initialize(string serverEndpoint, bool saveRequests, bool saveResponses, string saveFolder)
		{
			// Calling Initialize again overwrites all four fields, which redirects every proxy
			// built afterwards. A null serverEndpoint throws NullReferenceException at EndsWith,
			// and an empty one becomes "/", which passes ValidateServerEndPoint.
			_saveRequests = saveRequests;
			_saveResponses = saveResponses;
			_saveFolder = saveFolder;
			_serverEndpoint = serverEndpoint;
			// The trailing slash makes the getters' concatenation produce "svc/UserService" rather
			// than "svcUserService"; a value already ending in '/' is kept as it is.
			if (!_serverEndpoint.EndsWith("/"))
			{
				_serverEndpoint += "/";
			}
		}

		public static DownloadPenCertificateResults DownloadPenCertificate(DownloadPenCertificateHeader header)
		{
			// A fresh proxy per call, so its URL, timeout and tracing reflect the static fields as
			// they are now.
			ISubmitPenServiceAction proxy = XmlRpcProxyGen.Create<ISubmitPenServiceAction>();
			SetProxyParameters(proxy);

			// On attempts 1 and 2, an XmlRpcException is swallowed and the same proxy and header
			// are sent again. Any other exception type is not caught and leaves at once.
			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitPenServiceAction(ActionType.downloadPenCertificate.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			// The third and last attempt sits outside any try, so its XmlRpcException reaches the
			// caller.
			return proxy.SubmitPenServiceAction(ActionType.downloadPenCertificate.ToString(), header);
		}

		/// <summary>
		/// Same three-attempt pattern against the PenService URL, sending "beginPenRegistration".
		/// </summary>
		public static BeginPenRegistrationResults BeginPenRegistration(BeginPenRegistrationHeader header)
		{
			ISubmitPenServiceAction proxy = XmlRpcProxyGen.Create<ISubmitPenServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitPenServiceAction(ActionType.beginPenRegistration.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitPenServiceAction(ActionType.beginPenRegistration.ToString(), header);
		}

		public static CompletePenRegistrationResults CompletePenRegistration(CompletePenRegistrationHeader header)
		{
			ISubmitPenServiceAction proxy = XmlRpcProxyGen.Create<ISubmitPenServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitPenServiceAction(ActionType.completePenRegistration.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitPenServiceAction(ActionType.completePenRegistration.ToString(), header);
		}

		/// <summary>
		/// Sends the action "unRegisterPen", and the server's reply is read as
		/// BeginUnregisterPenResults.
		/// </summary>
		public static BeginUnregisterPenResults UnRegisterPen(BeginUnregisterPenHeader header)
		{
			ISubmitPenServiceAction proxy = XmlRpcProxyGen.Create<ISubmitPenServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitPenServiceAction(ActionType.unRegisterPen.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitPenServiceAction(ActionType.unRegisterPen.ToString(), header);
		}

		public static CompleteUnregisterPenResults CompleteUnRegisterPen(CompleteUnregisterPenHeader header)
		{
			ISubmitPenServiceAction proxy = XmlRpcProxyGen.Create<ISubmitPenServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitPenServiceAction(ActionType.completeUnRegisterPen.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitPenServiceAction(ActionType.completeUnRegisterPen.ToString(), header);
		}

		public static UploadFileResults UploadFile(UploadFileHeader header)
		{
			// This is the only call built on ISubmitFileServiceAction, so SetProxyParameters
			// points it at FileService.
			ISubmitFileServiceAction proxy = XmlRpcProxyGen.Create<ISubmitFileServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitFileServiceAction(ActionType.uploadFile.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitFileServiceAction(ActionType.uploadFile.ToString(), header);

		}

		public static DownloadUserCertificateResults DownloadUserCertificate(DownloadUserCertificateHeader header)
		{
			// A user-service proxy, so the URL ends in "UserService"; the same applies to every
			// call through CreateAccount below except Login's scheme change.
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.downloadUserCertificate.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.downloadUserCertificate.ToString(), header);

		}

		private static void MakeProxyHTTPS(IXmlRpcProxy proxy)
		{
			string s = proxy.Url;
			if (s.ToUpper().StartsWith("HTTP://"))
			{
				s = proxy.Url.Remove(0, 7);
				s = "https://" + s;

				proxy.Url = s;
			}
		}
		public static LoginResults Login(LoginHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			// Login is the only call switched to https. This step has to come after
			// SetProxyParameters, which would otherwise overwrite the URL with the configured
			// scheme.
			MakeProxyHTTPS(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.login.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.login.ToString(), header);
		}

		public static LogoutResults Logout(LogoutHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.logout.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.logout.ToString(), header);
		}

		/// <summary>
		/// Plain user-service call with the same retry loop; no scheme change, unlike Login.
		/// </summary>
		public static ChangePasswordResults ChangePassword(ChangePasswordHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.changePassword.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.changePassword.ToString(), header);

		}


		public static GetStorageQuotaResults GetStorageQuota(GetStorageQuotaHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.getStorageQuota.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.getStorageQuota.ToString(), header);

		}

		public static CheckForPenApplicationsResults CheckForPenApplications(CheckForPenApplicationsHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.checkForPenApplications.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.checkForPenApplications.ToString(), header);

		}

		/// <summary>
		/// Returns CreateAccountResults, which carries the same members as LoginResults.
		/// </summary>
		public static CreateAccountResults CreateAccount(CreateAccountHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.createAccount.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.createAccount.ToString(), header);

		}


		public static ForgotPasswordResults ForgotPassword(ForgotPasswordHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.forgotPassword.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.forgotPassword.ToString(), header);

		}


		/// <summary>
		/// Sends the action name "getNotification" in the singular, although the method and its
		/// header and result types are plural.
		/// </summary>
		public static GetNotificationsResults GetNotifications(GetNotificationsHeader header)
		{
			ISubmitUserServiceAction proxy = XmlRpcProxyGen.Create<ISubmitUserServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitUserServiceAction(ActionType.getNotification.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitUserServiceAction(ActionType.getNotification.ToString(), header);

		}


		public static CheckForDesktopUpdatesResults CheckForDesktopUpdates(CheckForDesktopUpdatesHeader header)
		{
			// This is the only call built on ISubmitApplicationServiceAction, so it goes to
			// ApplicationService.
			ISubmitApplicationServiceAction proxy = XmlRpcProxyGen.Create<ISubmitApplicationServiceAction>();
			SetProxyParameters(proxy);

			for (int i = 0; i < _retries; i++)
			{
				try
				{
					return proxy.SubmitApplicationServiceAction(ActionType.checkForDesktopUpdates.ToString(), header);
				}
				catch (XmlRpcException)
				{
					// Try again
				}
			}

			return proxy.SubmitApplicationServiceAction(ActionType.checkForDesktopUpdates.ToString(), header);
		}

		#endregion Methods

		#region Helper methods


		/// <summary>
		/// Every endpoint getter calls this. It rejects null or empty, which is the state before
		/// Initialize.
		/// </summary>
		private static void ValidateServerEndPoint()
		{
			if (string.IsNullOrEmpty(_serverEndpoint))
			{
				throw new InvalidOperationException("serverEndpoint has not been set");
			}
		}

		private static void SetProxyParameters(IXmlRpcProxy proxy)
		{

			// Picks the URL from the interface the generated proxy implements, checked in this
			// order. A proxy that matches none of them keeps whatever Url it already had.
			if (proxy is ISubmitUserServiceAction)
			{
				proxy.Url = UserServiceServerEndpoint;
			}
			else if (proxy is ISubmitApplicationServiceAction)
			{
				proxy.Url = ApplicationServiceServerEndpoint;
			}
			else if (proxy is ISubmitPenServiceAction)
			{
				proxy.Url = PenServiceServerEndpoint;
			}
			else if (proxy is ISubmitFileServiceAction)	
			{
				proxy.Url = FileServiceServerEndpoint;
			}

      // Applied to every proxy after the URL: no kept-alive connection, UTF-8 XML, and the current
      // _timeout.
      proxy.KeepAlive = false;
      proxy.XmlEncoding = Encoding.UTF8;
      proxy.Timeout = _timeout;

			setupDebug(proxy);
		}

		static void setupDebug(IXmlRpcProxy proxy)
		{
			// A new Tracer is created per proxy, and only when at least one flag is on. It
			// receives both flags and filters each direction itself.
			if (_saveRequests || _saveResponses)
				new Tracer(_saveFolder, _saveRequests, _saveResponses).Attach(proxy);
		}

		#endregion
	}
}
