/*
 * Reads, extracts from, appends to and rewrites ZIP archives on disk, keeping the central
 * directory and end-of-central-directory record in memory. Read finds the end record by scanning
 * backward from the file's end, then loads the directory it points to. Extraction walks those
 * headers and reopens the archive to pull each entry's data through an optional deflate stream.
 * Adding writes a new entry over the old directory, followed by the updated directory and end
 * record. Removal copies each kept entry into a temporary file that replaces the original.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

#endregion

namespace com.Quabenor.Desktop.Utilities.Zip
{
    /// <summary>
    /// The in-memory directory matches the disk only after Read or after this object's own add and
    /// remove calls.
    /// </summary>
    public class LSZipFile
    {
        #region Public constructors

        public LSZipFile()
        {
            CentralDirectoryStructure = new LSZipCentralDirectoryStructure();
            EndOfCentralDirectoryRecord = new LSZipEndOfCentralDirectoryRecord();
        }

        /// <summary>
        /// Stores the path without reading it. AddFileItem needs FilePath set, and Read() can then
        /// load from it.
        /// </summary>
        public LSZipFile(string path)
        {
            FilePath = path;
            CentralDirectoryStructure = new LSZipCentralDirectoryStructure();
            EndOfCentralDirectoryRecord = new LSZipEndOfCentralDirectoryRecord();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds one LSZipFileItem per in-memory directory header, in directory order. Returns an
        /// empty list before Read or for an empty archive.
        /// </summary>
        public List<LSZipFileItem> GetFileItems()
        {
            var files = new List<LSZipFileItem>();
            foreach (LSZipCentralDirectoryStructureHeader header in CentralDirectoryStructure.HeaderList)
            {
                files.Add(new LSZipFileItem(header));
            }
            return files;
        }

        /// <summary>
        /// Rereads the stored path, and throws if neither the constructor nor an earlier Read
        /// supplied one.
        /// </summary>
        public bool Read()
        {
            if (FilePath == null) throw new InvalidOperationException("No valid FilePath exists");

            return Read(FilePath);
        }

        /// <summary>
        /// Records the path first, so later extract, add and remove calls use it even when the file
        /// is missing. A missing file returns true and leaves the in-memory structures as they are,
        /// so a new object treats it as an empty archive.
        /// </summary>
        public bool Read(string path)
        {
            FilePath = path;
            if (!File.Exists(path))
            {
                return true;
            }

            using (var reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                //find signature
                var length = reader.BaseStream.Length;
                // The end record is at least 22 bytes, so the scan starts 22 bytes before the end
                // and steps back one byte per try. For example, an archive with a 10-byte comment
                // is found at length - 32 on the eleventh try. Files shorter than 22 bytes, or
                // with no signature within 1000 bytes of the end, throw.
                var ecdrPosition = 22;

                UInt32 signature;
                do
                {
                    long position = length - ecdrPosition;
                    if (position < 0)
                        throw new InvalidZipFileFormatException("EndOfCentralDirectoryRecord signature missing(1)");
                    reader.BaseStream.Position = position;
                    signature = reader.ReadUInt32();
                    if (signature == 0x06054B50)
                        break;

                    if (++ecdrPosition > 1000)
                        throw new InvalidZipFileFormatException("EndOfCentralDirectoryRecord signature missing(2)");
                } while (true);

                // We now have End of Central Directory, let's read it.
                EndOfCentralDirectoryRecord = new LSZipEndOfCentralDirectoryRecord();
                // The reader sits just past the 4-byte signature here, so the record is read from
                // its fields onward.
                EndOfCentralDirectoryRecord.Read(reader);


                // Validate that we are now at central directory structure
                reader.BaseStream.Position = EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory;
                // Checks for the central directory header signature at the offset the end record
                // gives.
                signature = reader.ReadUInt32();
                if (signature != 0x02014b50)
                {
                    // An end-record signature at that offset means the offset points straight at
                    // the end record, with no directory headers before it.
                    if (signature == 0x06054B50)
                    {
                        // this is a empty LS zip file
                        CentralDirectoryStructure = new LSZipCentralDirectoryStructure();
                        return true;

                    }
                    else
                        throw new InvalidZipFileFormatException("CentralDirectoryStructure signature missing");
                }


                // read the sigature back in since we are going to use it now
                reader.BaseStream.Position -= 4;

                // We now have the central directory structure, let's read it.
                CentralDirectoryStructure = new LSZipCentralDirectoryStructure();
                // The structure reads its own signature, which is why the stream was rewound 4
                // bytes.
                CentralDirectoryStructure.Read(reader);

                return true;
            }
        }

        /// <summary>
        /// Extracts entries whose names start, case-insensitively, with srcFolder, dropping that
        /// prefix plus one separator character. For example, srcFolder "docs" and entry
        /// "docs/img/a.png" write destPath/img/a.png. Directory entries only create folders, and
        /// every computed path must stay under destPath.
        /// </summary>
        public void ExtractItemsFromFolder(string srcFolder, string destPath)
        {
            foreach (LSZipCentralDirectoryStructureHeader cds in CentralDirectoryStructure.HeaderList)
            {
                if (cds.FileName.ToUpper().StartsWith(srcFolder.ToUpper()))
                {
                    // create directory in dest folder if required

                    if (cds.FileName.EndsWith("/") || cds.FileName.EndsWith("\\"))
                    {
                        // we are looking at a directory name
                        // create the directory in the dest folder
                        string subDir = cds.FileName.Substring(srcFolder.Length + 1);
                        // Skips remainders of zero or one character, such as the entry for
                        // srcFolder itself, where "docs/" leaves "".
                        if (subDir.Length > 1)
                        {
                            // For a directory entry like "img/", GetDirectoryName drops the
                            // trailing separator, giving "img".
                            string destDir = Path.GetDirectoryName(subDir);
                            if (!String.IsNullOrEmpty(destDir))
                                EnsureInsideFolder(destPath, Path.Combine(destPath, destDir));
                            if (!String.IsNullOrEmpty(destDir) && !Directory.Exists(Path.Combine(destPath, destDir)))
                            {
                                Directory.CreateDirectory(Path.Combine(destPath, destDir));
                            }
                        }
                    }
                    else
                    {
                        // we have a file. See if we need to create a directory for it
                        string subPath = cds.FileName.Substring(srcFolder.Length + 1);
                        string subDir = Path.Combine(destPath, Path.GetDirectoryName(subPath));
                        EnsureInsideFolder(destPath, subDir);


                        // Passing false keeps only the entry's file name, since subDir already
                        // holds its relative folders.
                        ExtractFile(cds, subDir, false);
                    }
                }
            }
        }

        public void ExtractItem(string itemName, string destPath)
        {
            ExtractItem(itemName, destPath, true);
        }

        /// <summary>
        /// Matches by case-insensitive prefix after turning backslashes into forward slashes, so
        /// every matching entry is extracted. "docs" also matches "docs2/x.txt", and a folder name
        /// extracts its whole subtree.
        /// </summary>
        public void ExtractItem(string itemName, string destPath, bool keepRelativeFilePath)
        {
            foreach (LSZipCentralDirectoryStructureHeader cds in CentralDirectoryStructure.HeaderList)
            {
                String fileName = itemName.Replace('\\', '/');
                if (cds.FileName.ToUpper().StartsWith(fileName.ToUpper()))
                {
                    ExtractFile(cds, destPath, keepRelativeFilePath);
                }
            }
        }

        /// <summary>
        /// Same prefix match as above, but each matching entry's data is appended to the one stream
        /// in directory order. Directory entries write nothing.
        /// </summary>
        public void ExtractItem(string itemName, Stream destStream)
        {
            foreach (LSZipCentralDirectoryStructureHeader cds in CentralDirectoryStructure.HeaderList)
            {
                String fileName = itemName.Replace('\\', '/');
                if (cds.FileName.ToUpper().StartsWith(fileName.ToUpper()))
                {
                    ExtractFile(cds, destStream);
                }
            }
        }


        /// <summary>
        /// Extracts every entry with its stored relative path under destPath.
        /// </summary>
        public void ExtractAll(string destPath)
        {
            foreach (LSZipCentralDirectoryStructureHeader cds in CentralDirectoryStructure.HeaderList)
            {
                ExtractFile(cds, destPath, true);
            }
        }

        #endregion

        #region Virtual file methods


        /// <summary>
        /// Writes one entry under basePath, creating its parent folders first. Directory entries
        /// stop after that, so their folders exist even when empty. Throws if the resulting path
        /// leaves basePath.
        /// </summary>
        private void ExtractFile(LSZipCentralDirectoryStructureHeader cdsh, string basePath,
                                 bool keepRealtiveFilePath)
        {
            if (basePath == null)
                throw new ArgumentNullException("basePath cannot be null");

            string outName = cdsh.FileName;
            // trim the central slash from the beginning of the path
            if (outName.StartsWith("/"))
                outName = outName.Substring(1);

            if (!keepRealtiveFilePath)
            {
                // Flattens the entry to its file name, so "a/b/c.txt" becomes "c.txt".
                outName = Path.GetFileName(outName);
            }

            //add base path to the file name to create the final output path for the file
            string outFilePath = Path.Combine(basePath, outName);
            // The check runs before any folder is created, so an entry like "../x" fails before
            // anything is written.
            EnsureInsideFolder(basePath, outFilePath);

            // create the directory if it doesn't exist
            if (!String.IsNullOrEmpty(Path.GetDirectoryName(outFilePath))
                 && !Directory.Exists(Path.GetDirectoryName(outFilePath)))
                Directory.CreateDirectory(Path.GetDirectoryName(outFilePath));

            // skip directories
            if ((cdsh.FileName.EndsWith("/"))
                || (cdsh.FileName.EndsWith("\\")))
            {
                return;
            }

            // FileMode.Create overwrites an existing file of the same name.
            using (var outFile = new FileStream(outFilePath, FileMode.Create))
            {
                ExtractFile(cdsh, outFile);
                outFile.Flush();
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the target to start with the base plus
        /// a separator, ignoring case. Appending the separator to both sides lets the base itself
        /// pass and rejects siblings: base C:\out accepts C:\out\a and C:\out but rejects
        /// C:\out2\a. An empty base or path means the current directory.
        /// </summary>
        private static void EnsureInsideFolder(string basePath, string path)
        {
            string fullBase = Path.GetFullPath(String.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path) + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new InvalidZipFileFormatException("Entry name points outside the destination folder");
        }

        /// <summary>
        /// Streams one entry's data to outStream, skipping directory entries and throwing on
        /// encrypted entries or an unsupported compression method. The archive file is reopened on
        /// every call.
        /// </summary>
        private void ExtractFile(LSZipCentralDirectoryStructureHeader cdsh, Stream outStream)
        {
            String fileName = cdsh.FileName;

            {
                if (outStream == null)
                    throw new ArgumentNullException("stream cannot be null");

                if (fileName.EndsWith("/") || fileName.EndsWith("\\"))
                    return;

                if (cdsh.Encrypted)
                    throw new InvalidOperationException("Encrypted files not currently supported");

                if (cdsh.UnsupportedCompressionMethod)
                    throw new InvalidOperationException("Unsupported compression  method: " +
                                                        cdsh.CompressionMethod.ToString("X"));

                using (var reader = new BinaryReader(File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Seeks to the entry's local header. If the signature there is not the local
                    // file header signature, nothing is written and no error is raised.
                    reader.BaseStream.Position = cdsh.RelativeOffsetOfLocalHeader;

                    var signature = reader.ReadUInt32();
                    if (signature != 0x04034b50)
                        return;

                    var localHeader = new LSZipLocalFileHeader();
                    localHeader.Read(reader);


                    // Disposing baseStream closes the archive file opened above. The deflate
                    // stream is told to leave it open, so the outer using owns it. Stored entries
                    // are read straight from the archive through the CRC stream.
                    using (Stream baseStream = reader.BaseStream)
                    using (
                        Stream input = cdsh.Compressed
                                           ? new DeflateStream(baseStream, CompressionMode.Decompress, true)
                                           : baseStream)
                    using (var ccStream = new LSZipCrc32Stream(input))
                    {
                        const UInt32 readBufferSize = 1024*1024;
                        var readBuffer = new byte[readBufferSize];
                        // We must limit reading based on uncompressed size. If we didn't, we would read too far for compressed streams.

                        var readTotal = (UInt32) 0;
                        // Reading stops after UncompressedSize bytes or when a read returns
                        // nothing, whichever comes first. With the 1 MB buffer, a 2.5 MB entry
                        // takes reads of 1 MB, 1 MB and 0.5 MB when each read fills its request.
                        var size = cdsh.UncompressedSize;
                        while (readTotal < size)
                        {
                            var bytesLeft = size - readTotal;
                            var bytesToRead = bytesLeft > readBufferSize ? readBufferSize : bytesLeft;
                            var bytesRead = ccStream.Read(readBuffer, 0, (int) bytesToRead);
                            if (bytesRead <= 0)
                                break;

                            outStream.Write(readBuffer, 0, bytesRead);
                            outStream.Flush();

                            readTotal += (UInt32) bytesRead;
                        }

                        var calculatedCrc32 = ccStream.Crc32;
                        var storedCrc32 = cdsh.Crc32;
                    }
                }
            }
        }


        #endregion

        #region Virtual ADD methods

        /// <summary>
        /// Adds with an empty relative path, so a file lands at the archive root and a folder keeps
        /// only its own name.
        /// </summary>
        public void AddItem(string physicalPath)
        {
            AddItem(physicalPath, "");
        }

        public void AddItem(string physicalPath, string relativePath)
        {
            AddItem(physicalPath, relativePath, true);
        }

        /// <summary>
        /// A folder's files are stored under relativePath/folderName, and each subfolder is added
        /// recursively with that as its relative path. For example, adding C:\src\docs with ""
        /// stores docs/a.txt, and via C:\src\docs\img it stores docs/img/b.png. Folders without
        /// files produce no entries. Each file is its own AddFileItem call, so each one rewrites
        /// the central directory.
        /// </summary>
        public void AddItem(string physicalPath, string relativePath, bool compress)
        {
            // check if the path is psysical folder or a file
            if (IsFolder(physicalPath))
            {
                // get list of files in the the folder
                string[] fileList = Directory.GetFiles(physicalPath);
                foreach (string file in fileList)
                {
                    AddFileItem(file, Path.Combine(relativePath, Path.GetFileName(physicalPath)), compress);
                }

                string[] dirList = Directory.GetDirectories(physicalPath);
                foreach (string dir in dirList)
                {
                    AddItem(dir, Path.Combine(relativePath, Path.GetFileName(physicalPath)), compress);
                }
            }
            else
            {
                AddFileItem(physicalPath, relativePath, compress);
            }
        }

        /// <summary>
        /// File.GetAttributes throws if the path does not exist.
        /// </summary>
        private bool IsFolder(string path)
        {
            return ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory);
        }

        public void AddFileItem(string physicalPath, string relativePath, bool compress)
        {
            AddFileItem(physicalPath, relativePath, null, compress);
        }

        /// <summary>
        /// Appends one file as a new entry at the current central directory offset, overwriting the
        /// old directory, then writes the full directory and a new end record after the data. Needs
        /// FilePath and in-memory state that match the disk, normally from Read. A non-empty
        /// destFileName replaces the source file's name in the entry.
        /// </summary>
        public void AddFileItem(string physicalPath, string relativePath, string destFileName, bool compress)
        {
            if (FilePath == null) throw new InvalidOperationException("No valid FilePath exists");

            var fileInfo = new FileInfo(physicalPath);
            // Prepare a local-file header
            var localFileHeader = new LSZipLocalFileHeader
                {
                    VersionNeededToExtract = 20,

                    GeneralPurposeBitFlag = 0,
                    CompressionMethod = 0,
                    LastModFileTime = 0,
                    LastModFileDate = 0,
                    Crc32 = 0,
                    CompressedSize = 0,
                    UncompressedSize = (uint) fileInfo.Length,

                    FileName = !String.IsNullOrEmpty(destFileName)
                                   ? Path.Combine(relativePath, destFileName).Replace("\\", "/")
                                   : Path.Combine(relativePath, Path.GetFileName(physicalPath)).Replace("\\", "/")
                };

            // Name and extra field are final here, so later rewrites of this header keep the same
            // length.
            localFileHeader.FileNameLength = (ushort) localFileHeader.FileName.Length;
            localFileHeader.ExtraFieldLength = 0;
            localFileHeader.ExtraField = null;


            using (var fileStream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write))
            using (var writer = new BinaryWriter(fileStream))
            {
                // the new entry starts where the central directory started
                uint offset = EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory;
                // Writing starts where the central directory started, so the new entry takes its
                // place and the directory is written again afterward.
                writer.BaseStream.Position = offset;

                // Serialize the local file header temporarily w/o a CRC this is not yet
                // the final header and sizes. It will be rewriten when the source file
                // has been proccessed
                localFileHeader.Write(writer);

                // Start archived file
                uint fileDataOffset = (uint) writer.BaseStream.Position;

                uint localCrc32;
                // Writes the file's data and returns the CRC of its uncompressed bytes.
                WriteFileData(physicalPath, compress, writer, out localCrc32);
                bool actuallyCompressed = compress;

                if (compress)
                {
                    var compressedSize = (uint) writer.BaseStream.Position - fileDataOffset;
                    // Compressed output at least as large as the original is dropped, and the data
                    // is rewritten stored at the same offset. For example, a 1000-byte file that
                    // deflates to 1010 bytes is kept as 1000 stored bytes.
                    if (compressedSize >= localFileHeader.UncompressedSize)
                    {
                        // compression did not help, store the file uncompressed
                        writer.BaseStream.Position = fileDataOffset;

                        WriteFileData(physicalPath, false, writer, out localCrc32);
                        actuallyCompressed = false;
                        // Truncates the file at the end of the stored data, removing the leftover
                        // tail of the longer compressed copy.
                        writer.BaseStream.SetLength(writer.BaseStream.Position);
                    }
                }
                localFileHeader.Crc32 = localCrc32;
                // In the ZIP format, 8 is deflate and 0 is stored.
                localFileHeader.CompressionMethod = actuallyCompressed ? (ushort) 8 : (ushort) 0;
                // Measured after WriteFileData has disposed its deflate stream, so the final
                // compressed block is counted.
                localFileHeader.CompressedSize = (uint) writer.BaseStream.Position - fileDataOffset;

                // Now we have all headers and data info, so let's create the central direcotry entry
                var cds = new LSZipCentralDirectoryStructureHeader();

                // update the header for the CentralDirectoryStructure
                cds.VersionMadeBy = 0;
                cds.VersionNeededToExtract = localFileHeader.VersionNeededToExtract;
                cds.GeneralPurposeBitFlag = localFileHeader.GeneralPurposeBitFlag;
                cds.CompressionMethod = localFileHeader.CompressionMethod;
                cds.LastModFileTime = 0;
                cds.LastModFileDate = 0;
                cds.Crc32 = localFileHeader.Crc32;
                cds.CompressedSize = localFileHeader.CompressedSize;
                cds.UncompressedSize = localFileHeader.UncompressedSize;
                cds.DiskNumberStart = 0;
                cds.InternalFileAttributes = 0;
                cds.ExternalFileAttributes = 32;
                // Points the directory entry at the local header written at the old directory
                // offset.
                cds.RelativeOffsetOfLocalHeader = offset;
                cds.FileNameLength = localFileHeader.FileNameLength;
                cds.FileName = localFileHeader.FileName;
                cds.ExtraFieldLength = localFileHeader.ExtraFieldLength;
                cds.ExtraField = localFileHeader.ExtraField;
                cds.FileCommentLength = 0;
                cds.FileComment = "";

                CentralDirectoryStructure.HeaderList.Add(cds);

                // rewrite the local header with the final values
                var after = writer.BaseStream.Position;
                // Only fixed-size fields changed, so the rewritten header ends exactly where the
                // data begins.
                writer.BaseStream.Position = offset;
                localFileHeader.Write(writer);
                writer.BaseStream.Position = after;

                // Writes every header in the list, old ones included, right after the new entry's
                // data.
                CentralDirectoryStructure.Write(writer);

                // update end of central directory record
                EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory = (UInt32) after;
                // The new directory starts where the entry's data ended, and its size is however
                // many bytes the directory write used.
                EndOfCentralDirectoryRecord.SizeOfTheCentralDirectory = (UInt32) (writer.BaseStream.Position - after);
                // The on-this-disk count is kept equal to the total, as in a single-file archive.
                EndOfCentralDirectoryRecord.TotalNumberOfEntries++;
                EndOfCentralDirectoryRecord.TotalNumberOfEntriesOnThisDisk =
                    EndOfCentralDirectoryRecord.TotalNumberOfEntries;
                EndOfCentralDirectoryRecord.Write(writer);
            }
        }

        /// <summary>
        /// The CRC stream sits in front of the deflate stream, so it sees the uncompressed bytes.
        /// The deflate stream leaves the archive stream open and flushes its last block when
        /// disposed. The source is copied in chunks of up to 1 MB, bounded by its length when
        /// opened.
        /// </summary>
        private void WriteFileData(string srcFilePath, bool compress, BinaryWriter bw, out uint crc32)
        {
            using (Stream baseStream = compress ? new DeflateStream(bw.BaseStream, CompressionMode.Compress, true) : null)
            using (var cStream = compress ? new LSZipCrc32Stream(baseStream) : new LSZipCrc32Stream(bw.BaseStream))
            using (var sr = new FileStream(srcFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                //----------------------------------------------
                // Archive Source File
                //----------------------------------------------
                uint sizeLeft = (uint) sr.Length;
                uint readBufferSize = 1024*1024;
                var readBuffer = new byte[readBufferSize];

                uint readTotal = 0;
                while (readTotal < sizeLeft)
                {
                    uint bytesLeft = sizeLeft - readTotal;
                    uint bytesToRead = bytesLeft > readBufferSize ? readBufferSize : bytesLeft;
                    sr.Read(readBuffer, 0, (int) bytesToRead);
                    cStream.Write(readBuffer, 0, (int) bytesToRead);
                    readTotal += bytesToRead;
                }

                crc32 = cStream.Crc32;
            }
        }

        #endregion

        #region Virtual REMOVE methods

        /// <summary>
        /// Removes the named entry and, for a folder, everything under it, comparing
        /// case-insensitively and ignoring a trailing slash. "docs" removes "docs/", "docs/a.txt"
        /// and "docs/img/b.png" but not "docs2/x". Nothing is written when no entry matches.
        /// Otherwise the remaining entries are copied into FilePath + ".tmp", which then replaces
        /// the archive.
        /// </summary>
        public void RemoveItem(string itemName)
        {
            if (CentralDirectoryStructure == null)
                throw new InvalidOperationException("Zip file has not been read yet");

            // find the item to remove, or the folder and all it holds
            var itemsToRemove = new List<LSZipCentralDirectoryStructureHeader>();
            string name = itemName.ToUpper().TrimEnd('/');
            foreach (LSZipCentralDirectoryStructureHeader cdsh in CentralDirectoryStructure.HeaderList)
            {
                if (cdsh.FileName.ToUpper().TrimEnd('/') == name || cdsh.FileName.ToUpper().StartsWith(name + "/"))
                {
                    itemsToRemove.Add(cdsh);
                }
            }

            if (itemsToRemove.Count == 0)
                return;

            // remove the new the cdh list
            foreach (LSZipCentralDirectoryStructureHeader header in itemsToRemove)
                CentralDirectoryStructure.HeaderList.Remove(header);

            // rewrite the whole archive

            //rewrite each file and cdh
            string tempFilePath = FilePath + ".tmp";
            using (var fs = new FileStream(FilePath, FileMode.Open))
            using (var sw = new FileStream(tempFilePath, FileMode.Create))
            using (var br = new BinaryReader(fs))
            using (var bw = new BinaryWriter(sw))
            {
                // Kept entries are written back to back from the start of the new file, so each
                // one's new offset is the writer's position before its header.
                foreach (LSZipCentralDirectoryStructureHeader cdh in CentralDirectoryStructure.HeaderList)
                {
                    // record the next position
                    long nextLocalPosition = bw.BaseStream.Position;

                    // clear the bit flags
                    cdh.GeneralPurposeBitFlag &= 0xFFF7;

                    // Built from the directory entry after bit 3 of its flags, the ZIP flag for
                    // sizes following the data, is cleared. The copy below takes only
                    // CompressedSize bytes, so no trailing descriptor carries over.
                    var localHeader = new LSZipLocalFileHeader(cdh);
                    localHeader.Write(bw);

                    uint fileSizeLeft = cdh.CompressedSize;
                    uint copyBufferSize = 1024*1024;
                    // Reading the old local header past its signature advances the source stream
                    // to where the data copy begins.
                    br.BaseStream.Position = cdh.RelativeOffsetOfLocalHeader + 4;
                    var tempLocalHeader = new LSZipLocalFileHeader();
                    tempLocalHeader.Read(br);

                    uint readTotal = 0;
                    while (readTotal < fileSizeLeft)
                    {
                        uint bytesLeft = fileSizeLeft - readTotal;
                        uint bytesToRead = bytesLeft > copyBufferSize ? copyBufferSize : bytesLeft;

                        // Copies the still-compressed bytes unchanged in chunks of up to 1 MB,
                        // without ever inflating them.
                        bw.Write(br.ReadBytes((int) bytesToRead));
                        readTotal += bytesToRead;
                    }
                    bw.Flush();

                    // update header to point to right location
                    cdh.RelativeOffsetOfLocalHeader = (UInt32) nextLocalPosition;
                }

                // rewrite cdh
                UInt32 startOfCentralDirectory = (UInt32) bw.BaseStream.Position;
                // Writes the kept headers, whose offsets now point into the new file.
                CentralDirectoryStructure.Write(bw);

                //rewrite the ecdr

                EndOfCentralDirectoryRecord.NumberOfThisDisk = 0;
                EndOfCentralDirectoryRecord.NumberOfTheDiskWithTheStart = 0;
                EndOfCentralDirectoryRecord.TotalNumberOfEntriesOnThisDisk
                    = (UInt16) CentralDirectoryStructure.HeaderList.Count;
                EndOfCentralDirectoryRecord.TotalNumberOfEntries
                    = (UInt16) CentralDirectoryStructure.HeaderList.Count;
                EndOfCentralDirectoryRecord.SizeOfTheCentralDirectory =
                    (UInt32) (bw.BaseStream.Position - startOfCentralDirectory);
                EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory = startOfCentralDirectory;
                EndOfCentralDirectoryRecord.Write(bw);
            }

            // The original is deleted only after the temporary copy is complete and closed. By
            // then the in-memory structures already describe the new file.
            File.Delete(FilePath);
            File.Move(tempFilePath, FilePath);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Set by the path constructor and by every Read. Extraction, add and remove reopen this
        /// file on each call.
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// GetFileItems and the extract methods read this header list. AddFileItem appends to it,
        /// and RemoveItem removes from it and updates each kept header's offset.
        /// </summary>
        public LSZipCentralDirectoryStructure CentralDirectoryStructure { get; set; }
        /// <summary>
        /// Its directory offset tells AddFileItem where the next entry goes.
        /// </summary>
        public LSZipEndOfCentralDirectoryRecord EndOfCentralDirectoryRecord { get; set; }

        #endregion
    }
}
