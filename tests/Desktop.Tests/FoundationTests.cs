using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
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
        public void DrmAcceptsSignedBundleFilesAndRefusesChangedOne()
        {
            var signer = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "signer.pfx"), "test");
            var key = (RSACryptoServiceProvider)signer.PrivateKey;
            string folder = TestFolders.New();
            string penlet = Path.Combine(folder, "app.jar");
            File.WriteAllText(penlet, "penlet");
            string signature = Convert.ToBase64String(key.SignHash(DRMHelper.GetSHA1HashForFile(penlet), CryptoConfig.MapNameToOID("SHA1")));
            string bom = Path.Combine(folder, "Bom.xml");
            File.WriteAllText(bom, "<bom version=\"1\"><file name=\"app.jar\" subject=\"" + signer.Subject + "\" signature=\"" + signature + "\"/></bom>");
            var publicCert = DRMHelper.GetX509FromBase64(Convert.ToBase64String(signer.Export(X509ContentType.Cert)));
            var certificates = new System.Collections.Generic.List<DRMHelper.CertificateSubject> { new DRMHelper.CertificateSubject(publicCert.Subject, publicCert) };

            Assert.Equal(new[] { penlet }, DRMHelper.GetValidFilesFromBOM(bom, folder, certificates, false));

            File.AppendAllText(penlet, " changed");
            Assert.Throws<DRMException>(() => DRMHelper.GetValidFilesFromBOM(bom, folder, certificates, false));
        }
    }
}
