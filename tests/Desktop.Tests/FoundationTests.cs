using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.Security;
using com.Quabenor.Desktop.Utilities.WebClient;
using com.Quabenor.Desktop.Utilities.Zip;
using Xunit;

namespace Desktop.Tests
{
    public static class TestFolders
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "qd-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    public class FoundationTests
    {
        private class CountingCommand : WindowsCommand
        {
            public int Runs;
            public bool Allowed = true;

            public CountingCommand(object[] controls) : base("Counting", controls)
            {
            }

            public override bool CalculateCanExecute()
            {
                return Allowed;
            }

            protected override object DoExecute(WindowsCommandArguments param)
            {
                return ++Runs;
            }
        }

        [Fact]
        public void InvokerRunsRegisteredCommandAndCanExecuteDrivesBoundMenuItem()
        {
            var item = new ToolStripMenuItem("Counting") { Enabled = false };
            var command = new CountingCommand(new object[] { item });
            var invoker = new CommandInvoker();
            invoker.AddCommand(command);

            Assert.True(item.Enabled);
            invoker.GetExecuteEvent("Counting")(item, EventArgs.Empty);
            Assert.Equal(1, command.Runs);

            command.Allowed = false;
            command.CanExecute = command.CalculateCanExecute();
            Assert.False(item.Enabled);
            invoker.GetExecuteEvent("Counting")(item, EventArgs.Empty);
            Assert.Equal(1, command.Runs);
        }

        [Fact]
        public void ZipWritesSeveralFilesAndReadsThemBack()
        {
            string folder = TestFolders.New();
            string text = Path.Combine(folder, "notes.txt"), data = Path.Combine(folder, "data.bin");
            File.WriteAllText(text, string.Concat(Enumerable.Repeat("stroke data ", 500)));
            File.WriteAllBytes(data, new byte[] { 1, 2, 3, 250 });
            string archive = Path.Combine(folder, "notebook.zip");
            var zip = new LSZipFile(archive);
            zip.AddItem(text, "pages", true);
            zip.AddItem(data, "", false);

            var read = new LSZipFile();
            Assert.True(read.Read(archive));
            Assert.Equal(new[] { "pages/notes.txt", "data.bin" }, read.GetFileItems().Select(i => i.FileName));
            Assert.True(read.GetFileItems()[0].Compressed);
            string outFolder = Path.Combine(folder, "out");
            read.ExtractAll(outFolder);
            Assert.Equal(File.ReadAllText(text), File.ReadAllText(Path.Combine(outFolder, "pages", "notes.txt")));
            Assert.Equal(File.ReadAllBytes(data), File.ReadAllBytes(Path.Combine(outFolder, "data.bin")));

            read.RemoveItem("data"); // a folder, as StrokePlugin removes it: not data.bin
            read.RemoveItem("pages/");
            Assert.Equal(new[] { "data.bin" }, LSZip.GetFileItems(archive).Select(i => i.FileName));
        }

        [Fact]
        public void DamagedZipEndsInFormatError()
        {
            string archive = Path.Combine(TestFolders.New(), "bad.zip");
            File.WriteAllBytes(archive, Encoding.ASCII.GetBytes(new string('x', 200)));
            Assert.Throws<InvalidZipFileFormatException>(() => new LSZipFile().Read(archive));
        }

        private static HttpListener Listen(out string prefix)
        {
            for (int port = 38100; ; port++)
            {
                var listener = new HttpListener();
                prefix = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(prefix);
                try
                {
                    listener.Start();
                    return listener;
                }
                catch (HttpListenerException)
                {
                }
            }
        }

        [Fact]
        public void WebClientResumesDownloadAndUploadsMultipart()
        {
            byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            string prefix, rangeSeen = null, uploaded = null;
            var listener = Listen(out prefix);
            var server = new Thread(() =>
            {
                for (int n = 0; n < 2; n++)
                {
                    var context = listener.GetContext();
                    if (context.Request.HttpMethod == "POST")
                    {
                        uploaded = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        context.Response.Close();
                        continue;
                    }
                    rangeSeen = context.Request.Headers["Range"];
                    int from = int.Parse(rangeSeen.Substring(6).TrimEnd('-'));
                    context.Response.StatusCode = 206;
                    context.Response.ContentLength64 = content.Length - from;
                    context.Response.OutputStream.Write(content, from, content.Length - from);
                    context.Response.Close();
                }
            });
            server.Start();
            try
            {
                string folder = TestFolders.New();
                string dest = Path.Combine(folder, "bundle.bin");
                File.WriteAllBytes(dest, content.Take(1200).ToArray());
                var client = new LSWebClient();
                LSWebClient.TransferResult stopped = LSWebClient.TransferResult.Error;
                client.TransferStopped += (s, e) => stopped = e.Result;

                Assert.Equal(LSWebClient.TransferResult.Success, client.DownloadFile(prefix + "bundle.bin", dest));
                Assert.Equal("bytes=1200-", rangeSeen);
                Assert.Equal(content, File.ReadAllBytes(dest));
                Assert.Equal(LSWebClient.TransferResult.Success, stopped);

                string upload = Path.Combine(folder, "log.txt");
                File.WriteAllText(upload, "customer service data");
                string error;
                Assert.Equal(LSWebClient.TransferResult.Success, client.UploadFile(upload, prefix + "upload", out error));
                Assert.Contains("filename=\"log.txt\"", uploaded);
                Assert.Contains("customer service data", uploaded);
            }
            finally
            {
                server.Join(5000);
                listener.Close();
            }
        }

        [Fact]
        public void BundleIsReadAndItsSignedFilesVerifiedAndAChangedFileRefused()
        {
            var signer = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "signer.pfx"), "test");
            string folder = TestFolders.New();
            string penlet = Path.Combine(folder, "app.jar");
            File.WriteAllText(penlet, "penlet");
            var key = (RSACryptoServiceProvider)signer.PrivateKey;
            var bom = new BillOfMaterials { FileList = new List<BillOfMaterialsFileEntry> { new BillOfMaterialsFileEntry {
                Name = "app.jar", Subject = signer.Subject,
                Signature = Convert.ToBase64String(key.SignHash(DRMHelper.GetSHA1HashForFile(penlet), CryptoConfig.MapNameToOID("SHA1"))) } } };
            var info = new UpdateInfo { Name = "Games" };
            info.GroupList.Add(new UpdateGroup { Name = "Sudoku", PenTypes = "1,2,x", FileList = { new UpdateFile("app.jar") { FileType = BaseFileItemModel.FileTypes.PenApp } } });
            string bundlePath = Path.Combine(folder, "games.bundle");
            var zip = new LSZipFile(bundlePath);
            foreach (var part in new object[] { info, bom })
            {
                string file = Path.Combine(folder, part is UpdateInfo ? "update.xml" : "Bom.xml");
                using (var stream = File.Create(file))
                    new XmlSerializer(part.GetType()).Serialize(stream, part);
                zip.AddItem(file, "", true);
            }
            zip.AddItem(penlet, "", true);

            var bundle = new UpdateBundle(bundlePath);
            Assert.True(bundle.Read());
            Assert.True(bundle.DoesBundleContainBOM());
            UpdateGroup group = bundle.GetUpdateInfo().GroupList.Single();
            Assert.Equal(new[] { 1, 2 }, group.PenTypeList);
            Assert.Equal(BaseFileItemModel.FileTypes.PenApp, group.FileList.Single().FileType);
            string extracted = Path.Combine(folder, "extracted");
            bundle.ExtractFiles(extracted);
            var publicCert = DRMHelper.GetX509FromBase64(Convert.ToBase64String(signer.Export(X509ContentType.Cert)));
            var certificates = new List<DRMHelper.CertificateSubject> { new DRMHelper.CertificateSubject(publicCert.Subject, publicCert) };
            string extractedBom = Path.Combine(extracted, "Bom.xml");
            Assert.Equal(new[] { Path.Combine(extracted, "app.jar") }, DRMHelper.GetValidFilesFromBOM(extractedBom, extracted, certificates, false));

            File.AppendAllText(Path.Combine(extracted, "app.jar"), " changed");
            Assert.Throws<DRMException>(() => DRMHelper.GetValidFilesFromBOM(extractedBom, extracted, certificates, false));
            zip.RemoveItem("update.xml");
            Assert.Null(UpdateBundle.GetUpdateInfo(bundlePath));

            // a user certificate leads to the certificate that issued it, and to no other
            Func<string, X509Certificate2> certificate = name => new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name + ".pem"));
            Assert.True(DRMHelper.ValidateUserCertFromParent(certificate("user"), certificate("parent")));
            Assert.False(DRMHelper.ValidateUserCertFromParent(certificate("user"), certificate("other")));
        }
    }
}
