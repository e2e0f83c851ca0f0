/*
 * Downloads a URL to a local file with resume, pause, abort and retry, and uploads a file as a
 * multipart form POST, reporting progress and the final result through two events. DownloadFile
 * wraps DownloadFileFunc in up to three attempts and raises TransferStopped once. DownloadFileFunc
 * resumes from the bytes already in the destination file by asking for a range. Pause and abort
 * are flags that the download loop polls after each buffer, and the last URL and path are kept so
 * ResumeTransfer can restart the same download.
 */
#region

using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Threads;

#endregion

namespace com.Quabenor.Desktop.Utilities.WebClient
{
    /// <summary>
    /// The transfer fields are shared by every call on an instance, so the pause, abort and resume
    /// members act on whichever download it started last.
    /// </summary>
    public class LSWebClient
    {
        public class TransferProgressEventArgs : EventArgs
        {
            public object UserData { get; set; }
            public int BytesTransferred { get; set; }
            public int TotalBytesToTransfer { get; set; }

            public int ProgressPercentage
            {
                get
                {
                    // Float division keeps fractions from truncating to zero; e.g. 512 of 2048
                    // bytes gives 25, and 2100 of 2048 computes 102, which the cap of
                    // _connectionLimit (100) reports as 100.
                    int val = (int)(((float)(BytesTransferred) / (float)(TotalBytesToTransfer)) * 100.0);
                    if (val >= _connectionLimit)
                    {
                        return _connectionLimit;
                    }
                    return val;
                }
            }
        }
        public class TransferStoppedEventArgs : EventArgs
        {
            public object UserData { get; set; }
            public TransferResult Result { get; set; }
        }

        #region public enum TransferResult

        public enum TransferResult
        {
            Success,
            Paused,
            Aborted,
            Error
        }

        #endregion

        private const int _connectionLimit = 100;
        private const bool _keepAlive = false;
        
        // constructor
        public LSWebClient()
        {
        }

        public event EventHandler<TransferProgressEventArgs> TransferProgress;
        public event EventHandler<TransferStoppedEventArgs> TransferStopped;

        public object UserData { get; set; }
        public string LoginUserName { get; set; }
        public string LoginPassword { get; set; }

        /// <summary>
        /// Builds a Basic token by Base64-encoding the ASCII bytes of "user:password", so non-ASCII
        /// characters become '?'. Unless both name and password are set it returns an empty string,
        /// and then no header is added.
        /// </summary>
        private String GetLoginCredentials()
        {
            if (!string.IsNullOrEmpty(LoginUserName) && !string.IsNullOrEmpty(LoginPassword))
            {
                string credentials = String.Concat(LoginUserName, ":", LoginPassword);
                var encoding = new System.Text.ASCIIEncoding();
                credentials = Convert.ToBase64String(encoding.GetBytes(credentials));
                return credentials;
            }
            return String.Empty;
        }
        #region private fields

        private string _sourceFile = string.Empty;
        private string _destFile = string.Empty;
        private int _bufferSize = 2048;
        /// <summary>
        /// The pause and abort flags are set by other callers and read by the download loop.
        /// _transferring is what AbortTransfer checks to decide whether to leave the stop to that
        /// loop.
        /// </summary>
        private bool _pauseTransfer;
        private bool _abortTransfer;
        private bool _transferring;

        #endregion

        #region public properties

        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// DownloadFile keeps the partial file on Paused, so ResumeTransfer continues from its
        /// length; the upload loop never reads this flag.
        /// </summary>
        public void PauseTransfer()
        {
            _pauseTransfer = true;
        }
 
        public void AbortTransfer()
        {
            // A running download loop sees this flag at its next buffer and returns Aborted, and
            // DownloadFile then deletes the partial file and raises the event.
            _abortTransfer = true;

            // if WebClient is not in the middle of a transfer, then we need to 
            // generate the OnTransferStopped event so that the UI can be updated
            if (!_transferring)
            {
                // if the destination file exists, then delete it
                if (File.Exists(_destFile))
                {
                    File.Delete(_destFile);
                }
                OnTransferStopped(TransferResult.Aborted);
            }
        }

        public void ResumeTransferAsync()
        {
            this.DownloadFileAsync(_sourceFile, _destFile);
        }

        public TransferResult ResumeTransfer()
        {
            return DownloadFile(_sourceFile, _destFile);
        }

         /// <summary>
         /// Queues DownloadFile as a below-normal-priority work item through
         /// CurrentCultureThreadPool and returns at once; the result is discarded, so callers learn
         /// the outcome only from TransferStopped.
         /// </summary>
         public void DownloadFileAsync(string fileUrl, string destFile)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback((args) =>
                DownloadFile(fileUrl, destFile)), ThreadPriority.BelowNormal);
        }

        /// <summary>
        /// An Error result or an exception uses up one attempt, while Success, Paused or Aborted
        /// end the loop at once. Afterwards, Aborted or Error deletes the destination file.
        /// </summary>
        public TransferResult DownloadFile(string fileUrl, string destFile)
        {
            TransferResult transferResult = TransferResult.Success;
            int retryCount = 3;
            while (retryCount > 0)
            {
                try
                {
                    // A retry after a partial write resumes from the file's new length, because
                    // DownloadFileFunc reads that length on every call.
                    transferResult = DownloadFileFunc(fileUrl, destFile);
                    if (transferResult != TransferResult.Error)
                    {
                        retryCount = 0;
                    }
                    else
                    {
                        Logger.LogCategory("DownloadFile Failed, Retrying...", "WEBDOWNLOAD");
                        retryCount--;
                    }
                }
                catch (Exception)
                {
                    transferResult = TransferResult.Error;
                    retryCount--;
                }
            }
            if (transferResult == TransferResult.Aborted || transferResult == TransferResult.Error)
            {
                 if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
            }
            OnTransferStopped(transferResult);
            return transferResult;
        }

        public TransferResult DownloadFileFunc(string fileUrl, string destFile)
        {
            if (string.IsNullOrEmpty(fileUrl) || string.IsNullOrEmpty(destFile))
            {
                throw new ArgumentException("Invalid source and destination arguments");
            }

            // Flags are reset for each attempt, so a pause or abort left over from an earlier
            // transfer does not stop this one.
            _transferring = true;
            _pauseTransfer = false;
            _abortTransfer = false;
            _sourceFile = fileUrl;
            _destFile = destFile;
            TransferResult result = TransferResult.Error;
            // if the destination file already exists, resume after the bytes it holds
            int bytesWritten = 0;
            FileInfo fiDestFile;
            if (File.Exists(destFile))
            {
                fiDestFile = new FileInfo(destFile);
                // The file length is the resume offset; e.g. 4096 bytes on disk means the download
                // continues at byte 4096. The int cast assumes a file under 2 GiB.
                bytesWritten = (int)fiDestFile.Length;
            }

            var request = (HttpWebRequest)WebRequest.Create(fileUrl);
            
            if (bytesWritten > 0)
            {
                Logger.LogCategory("Attempting to resume file download at " + bytesWritten, "WEBDOWNLOAD");
                request.AddRange(bytesWritten);    // ask to server for specific file part 
            }

            // add authorization header
            String loginCredentials = GetLoginCredentials();
            if (!String.IsNullOrEmpty(loginCredentials))
            {
                String authorization = "Authorization: Basic " + loginCredentials + Environment.NewLine;
                request.Headers.Add(authorization);
            }

            request.Credentials = CredentialCache.DefaultCredentials;
            request.KeepAlive = _keepAlive;
            request.ServicePoint.ConnectionLimit = _connectionLimit;

            // GetResponse throws for error statuses, e.g. 404 or a rejected range, and
            // DownloadFile counts that as a failed attempt.
            var response = (HttpWebResponse)request.GetResponse();
            if (bytesWritten > 0)
            {
                // On resume, 206 means the range was honoured. 200 means the whole file was sent,
                // so the offset drops to zero and the file is recreated below.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.PartialContent:
                        break;
                    case HttpStatusCode.OK:
                        // "Download Resume" not supported, have to download the entire file
                        Logger.LogCategory("'Download Resume' not supported by server. Reverting to downloading entire file. ", "WEBDOWNLOAD");
                        bytesWritten = 0;
                        break;
                    default:
                        Logger.LogCategory("WEB ERROR - WebResponse.StatusCode == " + response.StatusCode + ", should be 'PartiaContent'", "WEBDOWNLOAD");
                        break;
                }
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        break;
                    // A fresh download accepts only 200; any other status ends the attempt as
                    // Error before the body is read.
                    default:
                        Logger.LogCategory("WEB ERROR - WebResponse.StatusCode == " + response.StatusCode + ", should be 'OK'", "WEBDOWNLOAD");
                        return TransferResult.Error;
                }
            }

            // ContentLength covers only this response's body, so adding the offset gives the full
            // size; e.g. 4096 bytes on disk plus 6144 remaining gives 10240. An unknown length is
            // -1.
            long totalDownloadSize = response.ContentLength + bytesWritten;
            Stream fileSource = null;
            Stream fileDest = null;
            // Download the file
            try
            {
                fileSource = response.GetResponseStream();
                // Create truncates when starting over; Append continues after the bytes already on
                // disk.
                if (bytesWritten == 0)
                {
                    fileDest = new FileStream(destFile, FileMode.Create, FileAccess.Write, FileShare.None);
                }
                else
                {
                    fileDest = new FileStream(destFile, FileMode.Append, FileAccess.Write, FileShare.None);
                }
                int bytesSize = bytesWritten;
                var downBuffer = new byte[_bufferSize];

                while ((bytesSize = fileSource.Read(downBuffer, 0, downBuffer.Length)) > 0)
                {
                    fileDest.Write(downBuffer, 0, bytesSize);
                    bytesWritten += bytesSize;

                    OnTransferProgress(bytesWritten, (int) totalDownloadSize);

                    // The checks come after the write, so the buffer just read is saved before the
                    // loop stops.
                    if (_pauseTransfer)
                    {
                        result = TransferResult.Paused;
                        break;
                    }
                    if (_abortTransfer)
                    {
                        result = TransferResult.Aborted;
                        break;
                    }
                }
                // The result is Success when the byte count reaches the expected total, or when
                // the length is unknown and the loop ran to end of stream without a pause or
                // abort. A pause or abort on the final buffer still becomes Success. A short
                // stream of known length stays Error and is retried.
                if (bytesWritten == totalDownloadSize || (response.ContentLength < 0 && result == TransferResult.Error))
                {
                    result = TransferResult.Success;
                }
            }
            finally
            {
                fileSource.Close();
                fileDest.Close();
            }
            // After this, AbortTransfer deletes the file and raises TransferStopped itself instead
            // of relying on the loop.
            _transferring = false;
            return result;
        }

        /// <summary>
        /// Upload a file to a website
        /// </summary>
        public TransferResult UploadFile(string filePath, string postUrl, out string errorMessage)
        {
            // Sends the file as a single multipart/form-data part named "file", between a boundary
            // header and a closing footer. Any exception becomes Error with its message in
            // errorMessage, and TransferStopped is raised with the outcome either way.
            try
            {
                errorMessage = "";

                var request = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));

                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // header data, includes file name at upload time and content type
                    // e.g. boundary=---------------------------7d926638056c
                    string boundary = "---------------------" + DateTime.Now.Ticks.ToString("x",
                        NumberFormatInfo.InvariantInfo);

                    // The part header is the boundary line, Content-Disposition with the file
                    // name, the content type, and then the blank line after which the file bytes
                    // begin.
                    string data = "--" + boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(filePath) + "\"" + "\r\n" +
                        "Content-Type: application/octet-stream" + "\r\n" + "\r\n";

                    byte[] headerData = System.Text.Encoding.UTF8.GetBytes(data);

                    byte[] footerData = System.Text.Encoding.ASCII.GetBytes("\r\n" + "--" + boundary + "--" + "\r\n");
                    // ContentLength must equal the bytes actually written; e.g. a 10000-byte file
                    // with a 120-byte header and a 50-byte footer gives 10170.
                    int contentLength = (int)(fileStream.Length + headerData.Length + footerData.Length);

                    // The buffer is the file length clamped to between 2048 bytes and 512 KiB;
                    // e.g. a 100 KiB file gets a 100 KiB buffer and a 10 MiB file gets 512 KiB.
                    int fileBufferSize = (int)Math.Min(524288, Math.Max(fileStream.Length, 2048));
                    byte[] fileBuffer = new byte[fileBufferSize];

                    int chunkSize = 2048;

                    request.KeepAlive = _keepAlive;
                    request.ServicePoint.ConnectionLimit = _connectionLimit;
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    request.ContentLength = contentLength;

                    request.Timeout = 1800000; // 1800 secs = 30 min

                    // http method (required)
                    request.Method = "POST";

                    // http request stream
                    var requestStream = request.GetRequestStream();

                    // running count of bytes written
                    int bytesSize = 0;
                    int bytesWritten = 0;
                    long totalUploadSize = fileStream.Length;

                    // write header data in message body so server knows about file type
                    requestStream.Write(headerData, 0, headerData.Length);
                    
                    // copy file to network stream until EOF
                    bytesSize = fileStream.Read(fileBuffer, 0, chunkSize);

                    while (bytesSize > 0)
                    {
                        // time each chunk so that the chunk size can be tweaked
                        int preTime = Environment.TickCount;

                        requestStream.Write(fileBuffer, 0, bytesSize);
                        bytesWritten += bytesSize;
                        this.OnTransferProgress(bytesWritten, (int)totalUploadSize);
                        bytesSize = fileStream.Read(fileBuffer, 0, chunkSize);

                        // The timed span covers the network write, the progress handlers and the
                        // next file read. Under one second doubles the chunk, e.g. 2048 to 4096 to
                        // 8192, up to the buffer length. Over five seconds halves it, never below
                        // 2048.
                        int postTime = Environment.TickCount;
                        int deltaTime = postTime - preTime;
                        if (deltaTime < 1000)
                        {
                            chunkSize *= 2;
                            if (chunkSize > fileBuffer.Length)
                            {
                                chunkSize = fileBuffer.Length;
                            }
                        }
                        else if (deltaTime > 5000)
                        {
                            chunkSize /= 2;
                            if (chunkSize < 2048)
                            {
                                chunkSize = 2048;
                            }
                        }
                    }
                    // write footer data in message body to finish off the file transfer
                    requestStream.Write(footerData, 0, footerData.Length);

                    // ok, clean up 
                    requestStream.Close();

                    // finish off the HTTP Post so the target can write a file on the server
                    var httpResponse = request.GetResponse();
                    // The response body is read and discarded; only whether GetResponse and the
                    // read succeed decides the result.
                    using (var sr = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        sr.ReadToEnd();
                    }
                }
                request = null;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                OnTransferStopped(TransferResult.Error);
                return TransferResult.Error;
            }
            OnTransferStopped(TransferResult.Success);
            return TransferResult.Success;
        }

        #endregion

        #region private methods

        private void OnTransferProgress(int bytesTransferred, int totalBytesToTransfer)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            var handler = TransferProgress;
            if (handler != null)
            {
                handler(this, new TransferProgressEventArgs {
                    BytesTransferred = bytesTransferred, 
                    TotalBytesToTransfer = totalBytesToTransfer,
                    UserData = UserData
                });
            }
        }

        private void OnTransferStopped(TransferResult result)
        {
            EventHandler<TransferStoppedEventArgs> handler = TransferStopped;
            if (handler != null)
            {
                handler(this, new TransferStoppedEventArgs{Result = result, UserData = UserData});
            }
        }
        
        #endregion
    }
}
