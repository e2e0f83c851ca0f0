/*
 * Registers a process-wide certificate validation callback that accepts a server certificate only
 * for an HttpWebRequest to a host under one fixed domain suffix, and only when the platform
 * reported no policy errors.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace com.Quabenor.Desktop.Utilities.Security
{
    public static class SSLCertificateHandler
    {
        /// <summary>
        /// This needs to be setup for any web calls that require SSL security callbacks for Certificates
        /// </summary>
        public static void SetupCertificate()
        {
            // Add SSL Certificate validation callback
            ServicePointManager.ServerCertificateValidationCallback += (
                delegate(object sender,
                         X509Certificate certificate,
                         X509Chain chain,
                         System.Net.Security.SslPolicyErrors sslPolicyErrors)
                {
                    // Any sender that is not an HttpWebRequest skips the checks and is rejected.
                    if (sender is HttpWebRequest)
                    {
                        HttpWebRequest req = (HttpWebRequest)sender;

                        // The host is upper-cased before the suffix test, so the match ignores
                        // case. A request to any other host is refused even with a valid
                        // certificate, and the refusal is logged under WEB.
                        if (req.Address.Host.ToUpper().EndsWith(".QUABENOR.COM") &&
                            sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                        {
                            return true;
                        }

                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(String.Format("SSL Denied for web url '{0}'", req.Address.Host), "WEB");
                    }
                    return false;
                }
                );
        }
    }
}
