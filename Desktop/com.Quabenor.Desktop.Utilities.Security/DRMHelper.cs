/*
 * Helpers for RSA and X.509 work: reading a bundled two-line key resource, SHA1 hashing and
 * signing of files, RSA string encryption and decryption, certificate loading and chain checks,
 * and checking files listed in an XML bill of materials (BOM). GetValidFilesFromBOM is the main
 * pipeline. It parses the BOM into BOMContents entries, matches each entry's subject to a
 * caller-supplied CertificateSubject by CN and O, finds the named file under the extraction
 * folder, and checks its stored signature with VerifyFileUntouched. That check uses the same SHA1
 * hash-then-sign scheme that GetSHA1Base64SignedHashForFile produces.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace com.Quabenor.Desktop.Utilities.Security
{
    public class DRMHelper
    { 

        /// <summary>
        /// Returns an array of 2 strings from an embeded resource inside the DalleBex.exe
        /// Invalid when [0] is empty string or [1] is null
        /// </summary>
        public static string[] GetQuabenorPublicKey()
        {
            // Reads the resource from the entry assembly, that is the started executable, not the
            // assembly holding this class.
            Stream DrmResourceStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("com.Quabenor.Desktop.Resources.PublicCert");
            if (DrmResourceStream != null)
            {
                try
                {
                    TextReader Reader = new StreamReader(DrmResourceStream);
                    string resourceText = Reader.ReadToEnd();
                    // This exception is thrown inside the try, so the catch below rewraps it with
                    // an "ex:" message.
                    if (string.IsNullOrEmpty(resourceText)) { throw new DRMException("!!! Invalid Quabenor Public Key in resources, desktop problem (empty)"); }
                    // Splitting on Environment.NewLine with empty entries removed turns
                    // "A\r\n\r\nB\r\n" on Windows into ["A","B"], so blank lines do not count
                    // toward the two values.
                    string[] vals = resourceText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // Any count other than two falls out of the try and reaches the final "Not
                    // found" exception, so a three-line resource is reported as not found.
                    if (vals.Length == 2)
                    {
                        return vals;
                    }
                }
                catch (Exception rx)
                {
                    // Wraps any read or split failure, including the empty-resource DRMException
                    // above, keeping only the inner message.
                    throw new DRMException("!!! Invalid Quabenor Public Key in resources, ex:" + rx.Message + ", desktop problem");
                }
            }
            throw new DRMException("!!! Invalid Quabenor Public Key in resources (Not found), desktop problem");
        }


        /// <summary>
        /// Returns a Base64 String representation of a filenames signed hash with a X509Certificate2 RSA PrivateKey, if the privateKey is not passed in, it returns empty string
        /// </summary>
        /// <param name="fileName">valid filename, or SHA1 hash with private key will throw exceptions</param>
        /// <param name="privateKey">privatekey with valid certificate/param</param>
        /// <returns></returns>
        public static string GetSHA1Base64SignedHashForFile(string filename, RSACryptoServiceProvider privateKey)
        {
            // Signs the raw SHA1 digest rather than the file, so VerifyFileUntouched can check the
            // result by rehashing the file and calling VerifyHash with the same SHA1 OID.
            byte[] hash = GetSHA1HashForFile(filename);
            byte[] sha1SignedHash = privateKey.SignHash(hash, CryptoConfig.MapNameToOID("SHA1"));
            return Convert.ToBase64String(sha1SignedHash);
        }

        /// <summary>
        /// Returns the SHA1 hash for a file that is valid
        /// </summary>
        /// <param name="filename">valid filename, or an exception will be thrown</param>
        /// <returns></returns>
        public static byte[] GetSHA1HashForFile(string filename)
        {
            // The file is opened read-only and hashed as a stream, so large files are not loaded
            // into memory at once.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                using (SHA1 SHA1Hash = System.Security.Cryptography.SHA1.Create())
                {
                    byte[] SHA1Value = SHA1Hash.ComputeHash(fs);
                    return SHA1Value;
                }
            }
        }

        /// <summary>
        /// Returns the MD5 hash for a file that is valid
        /// </summary>
        /// <param name="filename">valid filename, or an exception will be thrown</param>
        /// <returns></returns>
        private static byte[] GetMD5HashForFile(string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                using (MD5 SHA1Hash = System.Security.Cryptography.MD5.Create())
                {
                    byte[] SHA1Value = SHA1Hash.ComputeHash(fs);
                    return SHA1Value;
                }
            }
        }

        /// <summary>
        /// Casts the certificate's private key to RSACryptoServiceProvider, so the certificate must
        /// carry an RSA private key that this cast accepts.
        /// </summary>
        public static string AsymmetricKeyDecryptString(string srcBase64String, X509Certificate2 SrcX509WithPrivateKey, bool useAsciiInsteadOfUTF8)
        {
            RSACryptoServiceProvider privateKey = (RSACryptoServiceProvider)SrcX509WithPrivateKey.PrivateKey;
            return AsymmetricKeyDecryptString(srcBase64String, privateKey, useAsciiInsteadOfUTF8);
        }

        public static string AsymmetricKeyDecryptString(string srcBase64String, RSACryptoServiceProvider privateKey, bool useAsciiInsteadOfUTF8)
        {
            // Decrypt the content key with the private key of producer
            byte[] srcByte = Convert.FromBase64String(srcBase64String);
            // Passing false selects PKCS#1 v1.5 padding, which must match the padding used by
            // AsymmetricKeyEncryptString.
            byte[] decryptByte = privateKey.Decrypt(srcByte, false);
            string resultString; 
            // The flag must match the one used when encrypting, or non-ASCII characters will not
            // round-trip.
            if (useAsciiInsteadOfUTF8)
            {
                ASCIIEncoding ascii = new ASCIIEncoding();
                resultString = ascii.GetString(decryptByte);
            }
            else
            {
                UTF8Encoding UTF8 = new UTF8Encoding();
                resultString = UTF8.GetString(decryptByte);
            }
            return resultString;
        }

        public static string AsymmetricKeyEncryptString(string srcString, X509Certificate2 publicCert, bool useAsciiInsteadOfUTF8)
        {
            // Encrypt the content key with the public key of consumer
            if (string.IsNullOrEmpty(srcString))
            {
                // Empty or null input returns an empty string without calling RSA, so callers get
                // "" rather than a ciphertext.
                return string.Empty;
            }

            RSACryptoServiceProvider publicKey = (RSACryptoServiceProvider)publicCert.PublicKey.Key;
            // Encrypts the whole encoded string in one RSA block, so the input length is bounded
            // by the key size minus padding overhead.
            byte[] encryptByte = useAsciiInsteadOfUTF8 ? publicKey.Encrypt(new ASCIIEncoding().GetBytes(srcString), false) : publicKey.Encrypt(new UTF8Encoding().GetBytes(srcString), false);
            string encryptString = Convert.ToBase64String(encryptByte);
            return encryptString;
        }

        /// <summary>
        /// Retruns true if the user cert has a certificate chain that leads to the parent cert
        /// </summary>
        public static bool ValidateUserCertFromParent(X509Certificate2 userCert, X509Certificate2 parentCert)
        {
            // Creates the chain engine; both certificates go into ExtraStore so Build can link the
            // user cert to the parent even when the parent is in no system store.
            X509Chain X509Chain = new X509Chain(false);                                                         // Create certificate chain for user.
            X509Chain.ChainPolicy.ExtraStore.Add(parentCert);
            X509Chain.ChainPolicy.ExtraStore.Add(userCert);
            X509Chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;                              // Check full chain to find valid path.
            X509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            X509Chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreInvalidBasicConstraints |     // We also want to ignore the CA parameter,
                                                      X509VerificationFlags.AllowUnknownCertificateAuthority;   // not bound to 1 specific root CA.
            bool valid = X509Chain.Build(userCert);
            
            // ChainElements[0] is always the user cert itself, so fewer than two elements means no
            // issuer was found.
            if (X509Chain.ChainElements.Count < 2)                                                              // If chain count is 1 then there is no connection at all.
            {
                return false;
            }

            // Element [1] is the direct issuer of the user cert; it must be the given parent, so a
            // chain through some other issuer is rejected even if Build succeeded.
            if (X509Chain.ChainElements[1].Certificate.Thumbprint != parentCert.Thumbprint)
            {                                                                                                   // Check for break in the chain connection to the parent.
                return false;
            }
            
            return valid;                                                                                       // If we have the values above we should have a valid connection.
        }

        /// <summary>
        /// Adds certificate to the current user, WORKS ON VISTA/SEVEN ISSUE ON XP, DOES NOT WORK, BUT DOESNT THROW EXCEPTION FOR XP
        /// </summary>
        public static void AddX509ToUserStore(X509Certificate2 srcCert)
        {
            // The location-only constructor opens the CurrentUser "My" (personal) store.
            X509Store userCaStore = new X509Store(StoreLocation.CurrentUser);
            userCaStore.Open(OpenFlags.ReadWrite);
            userCaStore.Add(srcCert);
            userCaStore.Close();
        }

        /// <summary>
        /// Structure returned by each file in the BOM
        /// </summary>
        private class BOMContents
        {
            public string FileName { get; set; }
            public string Subject { get; set; }
            public string Base64Signature { get; set; }
        }

        /// <summary>
        /// Returns a list of filename and Certificate Subjects from a BOMFile
        /// </summary>
        /// <param name="BOMFile"></param>
        /// <returns></returns>
        private static System.Collections.Generic.List<BOMContents> GetBOMContents(Stream bomFile)
        {
            System.Collections.Generic.List<BOMContents> bomReturn = new System.Collections.Generic.List<BOMContents>();
            if (bomFile == null)
            {
                throw new ArgumentNullException("bomFile");
            }

            System.Xml.XmlDocument bomDocument = new System.Xml.XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities referenced
            // by the BOM.
            bomDocument.XmlResolver = null;
            bomDocument.Load(bomFile);

            // SelectSingleNode on the document matches only a root element named exactly "bom".
            XmlNode rootNode = bomDocument.SelectSingleNode("bom");

            if (rootNode == null)
            {
                throw new XmlException("BOM File missing root 'bom' element.");
            }

            XmlNodeList nodeList = rootNode.SelectNodes("file");

            // A BOM with no file children returns an empty list; the caller turns that into an
            // error.
            if ((nodeList == null) || (nodeList.Count < 1))
            {
                return bomReturn;
            }

            try
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node is XmlElement)
                    {
                        BOMContents content = new BOMContents() { FileName = node.Attributes["name"].Value, Subject = node.Attributes["subject"].Value };
                        string attribSignature = (node.Attributes["signature"].Value);
                        // An empty signature attribute leaves Base64Signature null, which makes
                        // later Base64 decoding fail for that entry.
                        if (!string.IsNullOrEmpty(attribSignature))
                        {
                            content.Base64Signature = attribSignature;
                        }
                        bomReturn.Add(content);
                    }
                }

                return bomReturn;
            }
            catch (Exception x)
            {
                throw new XmlException("Problem reading BOM XML:" + x.Message);
            }
        }

        /// <summary>
        /// Returns a list of filename and Certificate Subjects from a BOMFile
        /// </summary>
        /// <param name="BOMFile"></param>
        /// <returns></returns>
        private static System.Collections.Generic.List<BOMContents> GetBOMContents(string bomFile)
        {
            // Checks existence first so a missing BOM gives a FileNotFoundException naming the
            // path, not a generic IO error.
            if (!File.Exists(bomFile))
            {
                throw new FileNotFoundException("Unable to find BOM File '" + bomFile + "'.");
            }

            using (System.IO.FileStream fs = new FileStream(bomFile, FileMode.Open, FileAccess.Read))
            {
                return GetBOMContents(fs);
            }
        }

        /// <summary>
        /// Returns the RSA public key for a cert
        /// </summary>
        private static RSACryptoServiceProvider GetRSAFromX509Certificate(X509Certificate2 cert)
        {
            // Only the public key is taken, so verification works with certificates that have no
            // private key.
            return (RSACryptoServiceProvider)cert.PublicKey.Key;
        }

        /// <summary>
        /// Returns true or false depending on wether the contents of the file have been touched or not
        /// </summary>
        private static bool VerifyFileUntouched(string fileName, RSACryptoServiceProvider rsaCert, byte[] signature)
        {
            byte[] Hash = GetSHA1HashForFile(fileName);
            // VerifyHash recomputes nothing; it checks the signature against the SHA1 digest just
            // computed from the file's current contents.
            bool verified = rsaCert.VerifyHash(Hash, CryptoConfig.MapNameToOID("SHA1"), signature);
            return verified;
        }

        /// <summary>
        /// Returns either public/private key from a X509Certificate2
        /// </summary>
        public static RSACryptoServiceProvider GetKeyFromX509(X509Certificate2 srcCertificate, bool getPrivateKey)
        {
            if (getPrivateKey)
            {
                return (RSACryptoServiceProvider)srcCertificate.PrivateKey;
            }
            return (RSACryptoServiceProvider)srcCertificate.PublicKey.Key;
        }

        /// <summary>
        /// Returns true or false depending on wether the contents of the file have been touched or not
        /// </summary>
        private static bool VerifyFileUntouched(string fileName, X509Certificate2 localCert, byte[] signature)
        {
            RSACryptoServiceProvider rsaCert = GetRSAFromX509Certificate(localCert);
            return VerifyFileUntouched(fileName, rsaCert, signature);
        }

        /// <summary>
        /// Returns a X509Certificate2 from a stream (certificate)
        /// </summary>
        public static X509Certificate2 GetX509FromStream(Stream stream)
        {
            // Sizes the buffer from stream.Length and reads from the current position in a single
            // Read call, so the stream must be seekable and positioned at the start of the
            // certificate bytes.
            byte[] certBytes = new byte[stream.Length];
            stream.Read(certBytes, 0, (int)stream.Length);
            X509Certificate2 srcCert = new X509Certificate2(certBytes);
            return srcCert;
        }

        /// <summary>
        /// Returns a X509Certificate2 from a file
        /// </summary>
        public static X509Certificate2 GetX509FromFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return GetX509FromStream(fs);
            }
        }

        /// <summary>
        /// Returns a X509Certificate2 from a string
        /// </summary>
        public static X509Certificate2 GetX509FromBase64(string base64String)
        {
            string certString = base64String;
            // Only the PEM header and footer using a bare "\n" are removed; other text is passed
            // straight to Base64 decoding.
            if (certString.StartsWith("-----BEGIN CERTIFICATE-----\n")) 
            {
                certString = certString.Remove(0, "-----BEGIN CERTIFICATE-----\n".Length);
            }
            if (certString.EndsWith("\n-----END CERTIFICATE-----"))
            {
                certString = certString.Remove(certString.Length - "\n-----END CERTIFICATE-----".Length);
            }
            byte[] decodedCertBytes = Convert.FromBase64String(certString);
            return new X509Certificate2(decodedCertBytes);
        }

        /// <summary>
        /// Holds the O, OU and CN parts parsed from a certificate subject string, plus an optional
        /// certificate; equality uses CN and O only, which is how GetCertFromList finds a match.
        /// </summary>
        public class CertificateSubject
        {
            public string Organisation { get; set; }
            public string OrganisationUnit { get; set; }
            public string CommonName { get; set; }

            public X509Certificate2 Certificate { get; set; }

            private void PopulateValues(string subject, X509Certificate2 cert)
            {
                string[] vals = subject.Split(',');
                // A subject with no comma is ignored completely, leaving all properties null,
                // including Certificate.
                if (vals.Length < 2) return;

                for (int i = 0; i < vals.Length; i++)
                {
                    // For "CN=Tool, O=Org, OU=Dev" the parts split into key/value pairs; a value
                    // that itself contains '=' yields three pieces and is skipped.
                    string[] passTokenVal = vals[i].Split('=');
                    if (passTokenVal.Length == 2)
                    {
                        string key = passTokenVal[0].Trim();
                        string val = passTokenVal[1].Trim();
                        // Keys are uppercased before comparing, so "cn=" and "CN=" both set
                        // CommonName; a repeated key keeps its last value.
                        if (key.ToUpper().Equals("O")) this.Organisation = val;
                        if (key.ToUpper().Equals("OU")) this.OrganisationUnit = val;
                        if (key.ToUpper().Equals("CN")) this.CommonName = val;
                    }
                }
                this.Certificate = cert;
            }

            public CertificateSubject() { }
            public CertificateSubject(string subject) { PopulateValues(subject, null); }
            public CertificateSubject(string subject, X509Certificate2 cert) { PopulateValues(subject, cert); }

            /// <summary>
            /// OU and Certificate are ignored, so two subjects with the same CN and O are equal
            /// even if their units or certificates differ.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is CertificateSubject)
                {
                    CertificateSubject srcSubject = (CertificateSubject)obj;
                    if ((srcSubject.CommonName == this.CommonName) &&
                        (srcSubject.Organisation == this.Organisation))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a X509 matching a certain subject from a list of X509s
        /// </summary>
        private static X509Certificate2 GetCertFromList(System.Collections.Generic.IList<CertificateSubject> localCerts, string subject)
        {
            // Builds a probe without a certificate; IndexOf uses the Equals override, so the first
            // list entry with matching CN and O is returned.
            CertificateSubject SubjectToMatch = new CertificateSubject(subject);
            int foundIndex = localCerts.IndexOf(SubjectToMatch);
            if (foundIndex != -1)
            {
                return localCerts[foundIndex].Certificate;
            }
            return null;
        }

        /// <summary>
        /// Returns full paths of BOM-listed files whose signatures verify against the matching
        /// local certificate. When ignoreMissingCertificateFiles is false, a missing certificate, a
        /// missing file or a failed signature raises DRMException. When it is true, those entries
        /// are skipped. Every exception leaves wrapped as "Error parsing the BOM File".
        /// </summary>
        public static System.Collections.Generic.List<string> GetValidFilesFromBOM(string bomFile, string extractedFilesLocation, System.Collections.Generic.List<CertificateSubject> localCerts, bool ignoreMissingCertificateFiles)
        {
            System.Collections.Generic.List<string> foundVerifiedFiles = new System.Collections.Generic.List<string>();

            try
            {
                System.Collections.Generic.List<BOMContents> bomContents = GetBOMContents(bomFile);
                if (bomContents.Count < 1) 
                {
                    // Thrown inside the outer try, so it reaches the caller wrapped by the catch
                    // at the end.
                    throw new DRMException("BOM File has no valid entries");
                }

                foreach (BOMContents bomContent in bomContents)
                {
                    X509Certificate2 cert = GetCertFromList(localCerts, bomContent.Subject);
                    if (cert == null)
                    {
                        // With the flag set, an entry whose subject has no local certificate is
                        // skipped silently and never reaches the file checks.
                        if (!ignoreMissingCertificateFiles)
                        {
                            throw new DRMException("Missing Certificate for BOM Entry '" + bomContent.FileName + "', Subject '" + bomContent.Subject + "'");
                        }
                    }
                    else
                    {
                        try
                        {
                            bool bomFileValid = true;
                            bool missingFile = true;
                            System.Collections.Generic.List<string> allFolders = new System.Collections.Generic.List<string>();
                            // The empty string makes the extraction folder itself the first place
                            // searched, before each of its immediate subdirectories; deeper levels
                            // are not searched.
                            allFolders.Add("");
                            allFolders.AddRange(Directory.GetDirectories(extractedFilesLocation));
                            foreach (string aFolder in allFolders)
                            {
                                string aFileLocation = Path.Combine(Path.Combine(extractedFilesLocation, aFolder), bomContent.FileName);
                                if (File.Exists(aFileLocation))
                                {
                                    missingFile = false;
                                    // A null Base64Signature makes Convert.FromBase64String throw
                                    // here, and the entry fails whatever the ignore flag says.
                                    bool fileTouched = VerifyFileUntouched(aFileLocation, cert, Convert.FromBase64String(bomContent.Base64Signature));
                                    // VerifyFileUntouched returns true when the signature matches.
                                    // The path is then recorded, bomFileValid is cleared, and the
                                    // search stops at the first verified copy.
                                    if (fileTouched)
                                    {
                                        foundVerifiedFiles.Add(aFileLocation);
                                        bomFileValid = false;
                                        break;
                                    }
                                }
                            }
                                
                            // Reached when no searched folder held the file; logged under the
                            // "DRM" category before the flag decides whether to throw.
                            if (missingFile)
                            {
                                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("File '" + bomContent.FileName + "' was missing.", "DRM");
                                if (!ignoreMissingCertificateFiles)
                                {
                                    throw new DRMException("Invalid BOM File Entry '" + bomContent.FileName + "'.");
                                }
                            }
                            else if (bomFileValid)
                            {
                                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("File '" + bomContent.FileName + "' was not signed correctly.", "DRM");
                                if (!ignoreMissingCertificateFiles)
                                {
                                    throw new DRMException("Invalid BOM File Entry '" + bomContent.FileName + "'.");
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            // Rewraps every failure for this entry, including the DRMExceptions
                            // thrown just above, so callers see the entry name with the original
                            // as inner exception.
                            throw new DRMException("Invalid BOM File Entry '" + bomContent.FileName + "'.", x);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                throw new DRMException("Error parsing the BOM File '" + bomFile + "'. ", x);
            }

            return foundVerifiedFiles;
        }
    }
}
