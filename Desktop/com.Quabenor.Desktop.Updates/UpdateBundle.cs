/*
 * Wraps one zip archive on disk, which is opened lazily through LSZipFile, and offers checks on
 * its contents and extraction of them. Read must run first. GetUpdateInfo, ExtractBOM and
 * ExtractFiles call it on demand, while DoesBundleContainBOM throws if it has not run.
 * GetUpdateInfo deserialises the update.xml entry into an UpdateInfo. The static helpers build a
 * short-lived bundle for a single call.
 */
namespace com.Quabenor.Desktop.Updates
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml.Serialization;
	using com.Quabenor.Desktop.Utilities.Zip;

    /// <summary>
    /// Helper class for Manipulating Update Bundles.
    /// </summary>
    public class UpdateBundle
    {
        private const string _updateFile = "update.xml";
        private LSZipFile _zipFile;
        private string _zipFilePath;

        public UpdateBundle(string zipFilePath)
        {
            _zipFilePath = zipFilePath;
        }

		public bool Read()
		{
			_zipFile = new LSZipFile();
			return _zipFile.Read(_zipFilePath);
		}

        public bool DoesBundleContainBOM()
        {
            if (_zipFile == null)
            {
                throw new NotSupportedException("Must Read bundle before checking if DRM valid");
            }
            List<LSZipFileItem> items = _zipFile.GetFileItems();
            foreach (LSZipFileItem item in items)
            {
                // Matching is case-insensitive through upper-casing, so entries named "bom.xml" or
                // "Bom.Xml" both count.
                if (item.FileName.ToUpper().Equals("BOM.XML"))
                {
					return true;
                }
            }
            return false;
        }
		
		public UpdateInfo GetUpdateInfo()
		{
            if (_zipFile == null)
            {
                // A bundle that cannot be opened yields null rather than an exception.
                if (!Read())
                {
                    return null;
                }
            }

            MemoryStream stream = new MemoryStream();
            _zipFile.ExtractItem(_updateFile, stream);
            // Rewind after extraction so that the serializer reads the buffered entry from its
            // start.
            stream.Position = 0;

            XmlSerializer s = new XmlSerializer(typeof(UpdateInfo));
            // Any deserialisation failure, such as malformed XML, also yields null.
            try
            {
                UpdateInfo info = (UpdateInfo)s.Deserialize(stream);
                return info;
            }
            catch
            {
                return null;
            }
		}

        public void ExtractBOM(string destFolder)
        {
            if (_zipFile == null)
            {
                Read();
            }
            _zipFile.ExtractItem("Bom.xml", destFolder, false);
        }

        public void ExtractFiles(string destFolder)
        {
            if (_zipFile == null)
            {
                // Unlike GetUpdateInfo, a failed Read here surfaces as an IOException naming the
                // bundle path.
                if (!Read())
                {
                    throw new IOException("Unable to read update bundle: " + _zipFilePath);
                }
            }
            _zipFile.ExtractAll(destFolder);
        }

		public static UpdateInfo GetUpdateInfo(string zipfile)
		{
			UpdateBundle bundle = new UpdateBundle(zipfile);
			return bundle.GetUpdateInfo();
		}

		public static void ExtractFiles(string zipfile, string destFolder)
		{
			UpdateBundle bundle = new UpdateBundle(zipfile);
			bundle.ExtractFiles(destFolder);
		}
    }
}
