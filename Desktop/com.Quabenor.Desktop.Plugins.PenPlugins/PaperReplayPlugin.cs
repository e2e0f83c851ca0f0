/*
 * Imports audio sessions from an archive transferred off a pen, and later links those sessions to
 * notebook pages so that page views can highlight them. ProcessExtractedData reads the archive and
 * builds one RecordingsFileInfo for each session.info entry. It sorts sessions into new and
 * already-stored recordings, then extracts audio, info and bookmark files into a per-recording
 * folder. After that it parses the info file into clip times and reads the bookmarks. It writes
 * UnresolvedRecording rows that tie stroke times to notebook pages, then saves the recording and a
 * metric. The nested StrokeResolver acts on the last item of a transfer and turns those rows into
 * page media items and recording pages once the notebook and page exist in the database.
 * GetHighlightingForRecordings reads the recording pages back to produce point ranges over a
 * page's stroke path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.Resources.Strings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Zip;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Extraction plugin for session archives. Everything except the ExtractPlugin overrides is
    /// static, so no per-instance state is carried between calls; only the file system and the
    /// database tables link the steps.
    /// </summary>
    public class PaperReplayPlugin : ExtractPlugin
    {
        /// <summary>
        /// Returned by GetUniqueIdentifier. StrokeResolver also uses it as the source key of the
        /// MediaItem it adds to pages and as its declared dependency, so this value ties stored
        /// page media items and the resolver to this plugin.
        /// </summary>
        public static readonly string UniqueIdentifier = @"6419bb8c-699f-42f0-aaaa-39ea891fc1c6";
        /// <summary>
        /// Appended to the transfer holding path in CheckPluginWantsToProcess, which gives the
        /// relative file in which the archive is stored and later passed back as ExtractedDataFile.
        /// </summary>
        public const string PaperReplayFileName = @"com.quabenor.paperreplay.PaperReplay_PaperReplayData.afd";
        /// <summary>
        /// Compared with string.Equals, which is ordinal and case-sensitive, against the
        /// ApplicationGUID of sources that are not file-system extractions.
        /// </summary>
        public static readonly string PaperReplayPenGUID = @"com.quabenor.paperreplay.PaperReplay";
        public static readonly string PluginTitle = "Audio Recordings";
        private const string LoggerCategory = "PRExtract";
        /// <summary>
        /// Returned by GetProcessOrder; StrokeResolver uses 250 and also lists this plugin as a
        /// dependency.
        /// </summary>
        private const int ProcessOrder = 200;
        /// <summary>
        /// One instance per session.info entry found in the archive. It is built in
        /// GetRecordingInfoFromExtractedFile and matched back to a recording by GUID in
        /// ExtractRecordingData, which uses it to know which archive entries to extract.
        /// </summary>
        private class RecordingsFileInfo
        {
            #region Properties
            public string GUID { get; set; }
            /// <summary>
            /// Directory of the session.info entry inside the archive. session.info is extracted
            /// from here, and GetFileInfoForRecordingGUID matches a recording GUID against the end
            /// of this string.
            /// </summary>
            public string ZipLocation { get; set; }
            /// <summary>
            /// Sum of the uncompressed sizes of the session's .aac entries. It becomes Size on
            /// newly created recordings and appears in the extraction log.
            /// </summary>
            public long AudioSizeBytes { get; set; }
            public List<string> AudioFiles { get; set; }
            /// <summary>
            /// Needs BookmarkFiles to be non-null. The constructor sets empty lists, and the object
            /// initializer that replaces them gets its list from GetAudioElementsForRecordingGUID,
            /// which always creates one.
            /// </summary>
            public bool HasBookmarks
            {
                get { return BookmarkFiles.Count > 0; }
            }

            public List<string> BookmarkFiles { get; set; }
            #endregion

            #region Constructors

            public RecordingsFileInfo()
            {
                AudioFiles = new List<string>();
                BookmarkFiles = new List<string>();
            }
            #endregion
        }

        /// <summary>
        /// Case-insensitive suffix match of the GUID against each ZipLocation, in enumeration
        /// order, so the first match wins. For example, ZipLocation "rec/S1" matches guid "s1". A
        /// null result makes ExtractRecordingData log the problem and stop with false.
        /// </summary>
        private static RecordingsFileInfo GetFileInfoForRecordingGUID(IEnumerable<RecordingsFileInfo> fileInfos, string guid)
        {
            foreach (RecordingsFileInfo finfo in fileInfos)
            {
                if (finfo.ZipLocation.ToUpper().EndsWith(guid.ToUpper()))
                {
                    return finfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the whole archive and makes one RecordingsFileInfo for each entry whose name ends
        /// in SESSION.INFO, ignoring case. Read errors propagate, and ProcessExtractedData catches
        /// them and returns false. For each session the full item list is scanned again to collect
        /// its audio and bookmark entries, so the cost grows with sessions times entries.
        /// </summary>
        private static List<RecordingsFileInfo> GetRecordingInfoFromExtractedFile(string filename)
        {
            LSZipFile zipFile = new LSZipFile();
            List<RecordingsFileInfo> retList = new List<RecordingsFileInfo>();

            Logger.LogCategory("Obtaining transferred session names from extracted PR session file", LoggerCategory);
            zipFile.Read(filename);
            List<LSZipFileItem> items = zipFile.GetFileItems();
            foreach (LSZipFileItem item in items)
            {
                if (item.FileName.ToUpper().EndsWith("SESSION.INFO"))
                {
                    // Removes the file name, then keeps only the last folder segment. For example,
                    // "rec/S1/session.info" gives GUID "S1", while ZipLocation keeps the whole
                    // directory part.
                    string guid = Path.GetFileName(Path.GetDirectoryName(item.FileName));
                    long audioSizeBytes;
                    List<string> bookmarks;
                    List<string> audioItems = GetAudioElementsForRecordingGUID(items, guid, out audioSizeBytes, out bookmarks);

                    RecordingsFileInfo fileItem = new RecordingsFileInfo
                    {
                        AudioFiles = audioItems,
                        GUID = guid,
                        ZipLocation = Path.GetDirectoryName(item.FileName),
                        AudioSizeBytes = audioSizeBytes,
                        BookmarkFiles = bookmarks
                    };
                    retList.Add(fileItem);
                }
            }

            return retList;
        }
        /// <summary>
        /// Adds one UnresolvedRecording row for each stroke record in the info file, linking the
        /// session to a notebook, copy, revision and logical page by stroke time. A row is added
        /// only if the database has no row with the same session ID and stroke start and end times,
        /// so a re-transferred session does not duplicate its rows. penID is not read.
        /// </summary>
        private static void CreateDatabaseSessionInfo(long penID, SessionInfo info, RecordingsModel newRecording,out long pageTransitions, out long annotatedPages)
        {
            pageTransitions = 0;
            annotatedPages = 0;

            if (newRecording == null)
            {
                throw new ArgumentNullException("newRecording");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // An info file without stroke records leaves both counters at zero and writes nothing;
            // the null checks above still run first, so null arguments throw even in that case.
            if (info.StrokeData.Count < 1)
            {
                return;
            }
            Dictionary<long, UnresolvedRecording> toAdd=new Dictionary<long, UnresolvedRecording>();
            foreach (SessionStrokeData strokeData in info.StrokeData)
            {
                // Counted before the existence check, so pageTransitions includes stroke records
                // that were already stored, while annotatedPages counts only rows added in this
                // call.
                pageTransitions++;
                // We do not check page existence to make sure we have the reference when we resolve them.
                UnresolvedRecordingTable table = UnresolvedRecordingTable.CreateInstance();
               
                //Check to make sure we dont have this data already
                ResultSet<UnresolvedRecording> existing = table.ExecuteQuery(new UnresolvedRecordingTable.UnresolvedRecordingTableQueries.QuerySelectUnresolvedBySessionIDAndStrokeTimes(newRecording.ID, strokeData.StrokeStartTime, strokeData.StrokeEndTime));
                if (existing.Rows.Count < 1)
                {
                    UnresolvedRecording row = table.CreateRow();
                    row.ArchiveRevision = (int) strokeData.NotebookArchiveRevision;
                    row.NotebookCopy = (int) strokeData.NotebookCopy;
                    row.NotebookGUID = strokeData.NotebookName;
                    row.SessionID = newRecording.ID;
                    row.SessionOffsetTime = (long) strokeData.SessionTimeOffset;
                    // A stroke that starts after the session's EndTime was written after recording
                    // stopped and counts as an annotation. For example, EndTime 5000 and stroke
                    // start 6200 gives an annotation. StrokeResolver applies the same test when it
                    // marks a recording page as an annotation.
                    if (strokeData.StrokeStartTime>(ulong)info.EndTime)
                    {
                        annotatedPages++;
                    }
                    row.StrokeStartTime = strokeData.StrokeStartTime;
                    row.StrokeEndTime = strokeData.StrokeEndTime;
                    row.LogicalPageNumber = strokeData.PageTemplateNumber;

                    // Duplicates are checked only against rows already in the database. Two
                    // identical stroke records within the same info file both pass the query and
                    // are both collected here, keyed by their row ID.
                    toAdd.Add(row.ID,row);
                }
            }
            // All collected rows are written in one UpdateItems call after the loop, so a failure
            // here throws to the caller after the loop has finished and stores none of this call's
            // rows through this call.
            UnresolvedRecordingTable.CreateInstance().UpdateItems(toAdd);           
        }
        /// <summary>
        /// Adds highlight areas for one recording to highlightAreas, keyed by HighlightID. Each
        /// recording page that maps to currentPage gets a clone of the annotation or normal
        /// template, an ID built from the session ID and the page's index, and a point range over
        /// the strokes path. If the recording cannot be loaded or has no pages, nothing is added.
        /// </summary>
        public static void GetHighlightingForRecordings(Dictionary<string, PointHighlightArea> highlightAreas, PageModel currentPage, GraphicsPath strokes, long recordingID, PointHighlightArea baseHighlightToUse, PointHighlightArea baseAnnotationHighlightToUse)
        {
            RecordingsModel session = null;
            try
            {
                // A load exception is only logged, and session stays null, so the check below
                // returns without adding anything.
                session = RecordingsTable.CreateInstance().GetRow(recordingID);
            }
            catch(Exception )
            {
                Logger.LogCategory("Error loading recording for page " + currentPage.ID + ", recording " + recordingID, "PRHIGHLIGHTING");
            }
            if (session==null || session.Pages==null || session.Pages.Count<1)
            {
                return;
            }
            // Starts at -1 and is incremented before any skip, so each ID uses the page's position
            // in session.Pages, counting skipped entries. The same recording page therefore gets
            // the same ID on every page it is shown on.
            int i = -1;
            foreach (RecordingsModel.RecordingNotebookPage sessionPage in session.Pages)
            {
                i++;
                PointHighlightArea highlightToUse;
                if (sessionPage.IsAnnotation)
                {
                    // Cloning keeps the caller's template objects unchanged while each clip gets
                    // its own ID and point range.
                    highlightToUse = baseAnnotationHighlightToUse.Clone();
                } else
                {
                    highlightToUse = baseHighlightToUse.Clone();
                }
                highlightToUse.BuildID(new[] {session.ID.ToString(), i.ToString()});
                    
                //1. Does the clip exist on the current pages?
                if ((sessionPage.PageID != currentPage.ID || sessionPage.NotebookID!=currentPage.NotebookID) &&
                    (sessionPage.PageID!=currentPage.SourcePageID || sessionPage.NotebookID!=currentPage.SourceNotebookID))
                {
                    continue;
                }

                //2. Is the clip on teh current page?
                ulong clipStrokeStart = sessionPage.StrokeStartTime;
                ulong clipStrokeEnd = sessionPage.StrokeEndTime;

                //2.5 Does it reach the start or end of the page?
                if (clipStrokeStart <= currentPage.StrokeStartTime)
                {
                    highlightToUse.StartPoint = 0;
                }
                if (clipStrokeEnd >= currentPage.StrokeEndTime)
                {
                    highlightToUse.EndPoint = strokes.PointCount - 1;
                }

                // The clip covers the page's whole stroke time span, so points run from 0 to the
                // last point of the path. Dictionary.Add throws ArgumentException if the ID is
                // already present, whereas the partial branch checks first.
                if (clipStrokeStart <= currentPage.StrokeStartTime && clipStrokeEnd >= currentPage.StrokeEndTime)
                {
                    //Full page
                    highlightAreas.Add(highlightToUse.HighlightID, highlightToUse);
                }
                else
                {
                    // Start stroke is the first stroke ending at or after the clip start; end
                    // stroke is the last stroke starting before the clip end. With strokes 0-10,
                    // 20-30 and 40-50 and a clip from 25 to 35, both are stroke 1, which is why
                    // the two can be the same stroke.
                    int startStroke=GetStrokeForTime(clipStrokeStart, currentPage.Strokes, false);
                    int endStroke=GetStrokeForTime(clipStrokeEnd, currentPage.Strokes, true);//Can/must be on same stroke;
                    int startPoint;
                    int endPoint;
                    // Each call returns a stroke's first and last point indices. Only the first
                    // point of the start stroke and the last point of the end stroke are used, so
                    // the highlight spans whole strokes.
                    GraphicsPathHelper.StrokeNumberToPointNumber(strokes, startStroke, out startPoint,out endPoint);
                    int endPointA;
                    int startPointA;
                    GraphicsPathHelper.StrokeNumberToPointNumber(strokes, endStroke, out startPointA, out endPointA);
                    highlightToUse.StartPoint = startPoint;
                    highlightToUse.EndPoint = endPointA;
                    if (!highlightAreas.ContainsKey(highlightToUse.HighlightID))
                    {
                        highlightAreas.Add(highlightToUse.HighlightID, highlightToUse);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the strokes in order and counts until the test fires. A start lookup returns the
        /// index of the first stroke with EndTime &gt;= time; an end lookup returns one less than
        /// the index of the first stroke with StartTime &gt;= time. With strokes 0-10, 20-30 and
        /// 40-50, start 25 gives 1, end 35 gives 1 and end 45 gives 2. If no stroke matches, a
        /// start lookup returns the stroke count and an end lookup returns the last index. If an
        /// end time is at or before the first stroke's start, the result is -1.
        /// </summary>
        private static int GetStrokeForTime(ulong time, IEnumerable<IStroke> strokes, bool isEndStroke)
        {
            int i = 0;
            foreach (IStroke stroke in strokes)
            {
                if ((isEndStroke && stroke.StartTime >= time) || (!isEndStroke && stroke.EndTime >= time))
                {
                    break;
                }
                i++;
            }
            if (isEndStroke)
            {
                return i - 1;
            }
            else
            {
                return i;
            }
        }
        /// <summary>
        /// Rebuilds recording.Bookmarks from the .bookmark files extracted beside each clip's
        /// audio. Positions inside a clip become session-relative by adding the summed durations of
        /// the clips before it. For example, with clips 0-60000 and 60000-90000, a bookmark at 5000
        /// in the second clip is stored as 65000. It depends on ProcessInfoFile having filled
        /// AudioClips first.
        /// </summary>
        private static void ProcessBookmarkFile(long penID, RecordingsModel recording)
        {
            string sourceFolder = Path.Combine(Paths.GetRecordingsFolder(penID), recording.RecordingGUID);
            int count = 0;
            recording.Bookmarks = new List<RecordingsModel.Bookmark>();
            long audioLocationStart = 0;
            foreach (RecordingsModel.AudioClip clip in recording.AudioClips)
            {
                // Takes the clip's file name and swaps its extension, so "clip1.aac" looks for
                // "clip1.bookmark" in the recording folder; clips without such a file simply add
                // no bookmarks.
                string sourceFilename = Path.ChangeExtension(Path.GetFileName(clip.FileName), ".bookmark");
                sourceFilename = Path.Combine(sourceFolder, sourceFilename);

                if (File.Exists(sourceFilename))
                {
                    count++;
                    var reader = new SessionBookmarkFileReader(sourceFilename);
                    try
                    {
                        var info = reader.ParseBookmarkFile();
                        if (info!=null)
                        {
                            foreach (int bookmark in info.Bookmarks)
                            {
                                recording.Bookmarks.Add(new RecordingsModel.Bookmark(audioLocationStart+bookmark));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                        Logger.LogCategory(
                            string.Format("Unable to process bookmark file for recording {0} for pen {1}",
                                          recording.RecordingGUID, penID), LoggerCategory);
                        // On a parse error the method returns at once. Bookmarks from earlier
                        // clips are kept, later clips are not read, and the summary log is
                        // skipped. Callers carry on regardless because the method returns nothing.
                        return;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
                // Runs for every clip, whether or not it had a bookmark file, so later offsets
                // still include the length of every earlier clip.
                audioLocationStart += (clip.EndTime-clip.StartTime);
            }
            Logger.LogCategory(string.Format("Processed {2} bookmark files totalling {3} bookmarks for recording {0} for pen {1}",
                                          recording.RecordingGUID, penID,count, recording.Bookmarks.Count), LoggerCategory);
             
        }
        #region Overrides of ExtractPlugin

        public override string GetPluginTitle()
        {
            return PluginTitle;
        }

        /// <summary>
        /// The start and process messages use the same resource string, filled with the source
        /// name.
        /// </summary>
        public override string GetSyncItemStartExtractMessage(ExtractionDataAvailable dataAvailable)
        {
            return string.Format(Strings.TRANSFER_RECORDINGS_STATUSMSG_FROMPEN, dataAvailable.SourceName);
        }

        public override string GetSyncItemStartProcessMessage(ExtractionDataAvailable dataAvailable)
        {
            return string.Format(Strings.TRANSFER_RECORDINGS_STATUSMSG_FROMPEN, dataAvailable.SourceName);
        }

        protected override int GetProcessOrder()
        {
            return ProcessOrder;
        }

        public override string GetUniqueIdentifier()
        {
            return UniqueIdentifier;
        }

        #endregion
        #region Extraction

        /// <summary>
        /// Collects one session's entries by case-insensitive name test. An entry belongs to the
        /// session when its name contains "/" followed by the GUID. Names ending in .AAC go to the
        /// returned list and add their uncompressed size to audioSize; names ending in .BOOKMARK go
        /// to bookmarks. Both out values start empty or zero, so a session with no files still
        /// yields non-null lists.
        /// </summary>
        private static List<string> GetAudioElementsForRecordingGUID(IEnumerable<LSZipFileItem> zipItems, string guid, out long audioSize, out List<string> bookmarks)
        {
            audioSize = 0;
            List<string> items = new List<string>();
            bookmarks = new List<string>();

            foreach (LSZipFileItem item in zipItems)
            {
                if (item.FileName.ToUpper().Contains("/"+guid.ToUpper()) && item.FileName.ToUpper().EndsWith(".BOOKMARK"))
                {
                    bookmarks.Add(item.FileName);
                }
                if (item.FileName.ToUpper().Contains("/"+guid.ToUpper()) && item.FileName.ToUpper().EndsWith(".AAC"))
                {
                    audioSize += item.UncompressedSize;
                    items.Add(item.FileName);
                }
            }
            return items;
        }
        /// <summary>
        /// Extracts every recording in the dictionary from one opened archive into a folder named
        /// after its RecordingGUID under the pen's recordings folder: audio first, then
        /// session.info with an optional backup, then bookmarks. Any extraction failure returns
        /// false at once, so later recordings are not extracted while files already written stay on
        /// disk. The method returns true only when every recording got through.
        /// </summary>
        private static bool ExtractRecordingData(string sourceRecordingsZipFile, long penID, IEnumerable<RecordingsFileInfo> recordingsFileInfos, Dictionary<long,RecordingsModel> recordings,string backupLocation)
        {
            string recordingsLocation = Paths.GetRecordingsFolder(penID);
            try
            {
                if (!Directory.Exists(recordingsLocation))
                {
                    Directory.CreateDirectory(recordingsLocation);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                Logger.LogCategory("Unable to create destination recordings folder, aborting.", LoggerCategory);
                return false;
            }
            LSZipFile zipFile = new LSZipFile();
            zipFile.Read(sourceRecordingsZipFile);
            foreach (KeyValuePair<long,RecordingsModel> model in recordings)
            {
                Logger.LogCategory(string.Format("Processing compressed recording {0} for smartpen {1}", model.Value.RecordingGUID, model.Value.PenID), LoggerCategory);

                //Create the recording file on the HDD
                string recordingFolder = Path.Combine(recordingsLocation, model.Value.RecordingGUID);
                // Each recording's folder is created on demand; ProcessInfoFile and
                // ProcessBookmarkFile later read from this same GUID-named folder.
                if (!Directory.Exists(recordingFolder))
                {
                    Directory.CreateDirectory(recordingFolder);
                }
                
                //Extract the audio files
                RecordingsFileInfo recordingFileInfo = GetFileInfoForRecordingGUID(recordingsFileInfos, model.Value.RecordingGUID);
                if (recordingFileInfo == null)
                {
                    Logger.LogCategory(string.Format("Problem finding recording information for recording {0} in transferred data from smartpen {1}, aborting", model.Value.RecordingGUID,penID), LoggerCategory);
                    return false;
                }
                foreach (string recordingFile in recordingFileInfo.AudioFiles)
                {
                    try
                    {
                        string realfilename = Path.GetFileName(recordingFile);
                        //Workaround for Phase 1-2.5 bug, where recording.? is overwritten
                        if (File.Exists(Path.Combine(recordingFolder, realfilename)))
                        {
                            //Keep the existing file
                            Logger.LogCategory(String.Format("!!! '{0}' already exists for this session, Ignoring new AAC file. Contact pen team.", realfilename), LoggerCategory);
                            continue;
                        }
                        zipFile.ExtractItem(recordingFile, recordingFolder, false);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                        Logger.LogCategory(string.Format("Cant extract audio file {0} for recording {1} for smartpen {2}, aborting", Path.GetFileName(recordingFile),recordingFileInfo.GUID,penID), LoggerCategory);
                        return false;
                    }
                }
                //Export the info file
                try
                {
                    //Each session has its own session.info file - so the name can be static.

                    zipFile.ExtractItem(Path.Combine(recordingFileInfo.ZipLocation, "session.info"), recordingFolder, false);

                    //For debugging, backup the session.info files
                    try
                    {
                        // Backup happens only when a folder is given, and errors in it are only
                        // logged, so a backup failure never fails extraction. For example, pen 3,
                        // key 17 and GUID S1 give SESSINFO_BAK_3_17_S1.info. Overwrite is on, so a
                        // repeat transfer replaces the earlier copy.
                        if (!String.IsNullOrEmpty(backupLocation))
                        {
                            if (!Directory.Exists(backupLocation))
                            {
                                Directory.CreateDirectory(backupLocation);
                            }
                            string backupFileName = backupLocation;
                            backupFileName = Path.Combine(backupFileName,
                                                          "SESSINFO_BAK_" + model.Value.PenID + "_" + model.Key + 
                                                          "_" + model.Value.RecordingGUID + ".info");

                            File.Copy(Path.Combine(recordingFolder, "Session.info"), backupFileName, true);
                        }
                    }
                    catch (Exception backupErr)
                    {
                        Logger.LogCategory("Unable to backup session file to folder '" + backupLocation + "'.", "DEBUG_SESSION");
                        Logger.LogError(backupErr);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    Logger.LogCategory(string.Format("Cant extract Recording Info file {0} for recording {1} for smartpen {2}, aborting", Path.GetFileName(recordingFileInfo.ZipLocation + "\\session.info"), recordingFileInfo.GUID, penID), LoggerCategory);
                    return false;
                }

                //Export the bookmarks if we have any
                if (recordingFileInfo.HasBookmarks)
                {
                    foreach (string bookmarkFile in recordingFileInfo.BookmarkFiles)
                    {
                        try
                        {
                            zipFile.ExtractItem(bookmarkFile, recordingFolder, false);
                        }
                        catch (Exception e)
                        {
                            Logger.LogError(e);
                            Logger.LogCategory(
                                string.Format("Cant extract bookmark file {0} for recording {1} for smartpen {2}, ignoring",
                                              Path.GetFileName(Path.GetFileNameWithoutExtension(bookmarkFile)+".bookmark"),
                                              recordingFileInfo.GUID, penID),LoggerCategory);
                            // A bookmark extraction failure also returns false, ending extraction
                            // of the remaining recordings just as audio and info failures do.
                            return false;
                        }
                    }
                }

                Logger.LogCategory(string.Format("Extracted {0} bytes of audio for recording {1} and smartpen {2}",recordingFileInfo.AudioSizeBytes, recordingFileInfo.GUID, penID), LoggerCategory);
            }
            return true;
        }
        /// <summary>
        /// Parses the recording folder's session.info into info. It returns false when the file is
        /// missing, the version exception is raised, or any other parse error occurs; the reader is
        /// closed in finally on every path. Only when info.Version equals SupportedVersion does it
        /// update the model's name, times, date and clips; any other version returns true with info
        /// set and the model untouched. duration and clipCount cover only the clips added in this
        /// call.
        /// </summary>
        private static bool ProcessInfoFile(RecordingsModel model, long penID, ulong penRTCTime, DateTime penTransferDateTime, out SessionInfo info, out long duration, out int clipCount)
        {
            info = null;
            clipCount = 0;
            duration = 0;

            string recordingFolder = Path.Combine(Paths.GetRecordingsFolder(penID), model.RecordingGUID);
            string sessionInfoPath = Path.Combine(recordingFolder, "session.info");
            
              
            if (!File.Exists(sessionInfoPath))
            {
                Logger.LogError("'" + sessionInfoPath + "' file does not exist for session '" + model.RecordingGUID + "'. Skipping load of info.");
                return false;
            }

            SessionInfoFileReader infoReader = new SessionInfoFileReader(sessionInfoPath);
            try
            {
                info = infoReader.ParseInfoFile();
                Logger.LogCategory(
                    string.Format(
                        "Valid info file found (Version {2}) for recording {0} for smartpen {1}",
                        model.RecordingGUID, penID,info.Version), LoggerCategory);
            }catch(InvalidSessionVersionException)
            {
                Logger.LogCategory("!!! Invalid Version Found in Paper Replay data from pen", LoggerCategory);
                return false;
            }
            catch(Exception e)
            {
                Logger.LogError(e);
                Logger.LogCategory(
                    string.Format("!!!Unable to process info file for recording {0} for smartpen {1}",
                                  model.RecordingGUID, penID), LoggerCategory);
                return false;
            }
            finally
            {
                infoReader.Close();
            }

            if (info.Version == SessionInfoFileReader.SupportedVersion)
            {
                model.Name = info.Name;
                model.StartTime = info.StartTime;
                model.PenSessionStartTime = info.StartTime;
                model.EndTime = info.EndTime;

                // Pen clock at transfer minus session start tells how long before the transfer the
                // session began, and subtracting that from the transfer DateTime gives the
                // recording date. For example, RTC 1,000,000 and start 400,000 give 600,000 ms, so
                // DateRecorded is ten minutes before penTransferDateTime. model.StartTime still
                // equals info.StartTime here.
                long correctionFactor = (long)penRTCTime-model.StartTime;
                model.DateRecorded = penTransferDateTime.AddMilliseconds(correctionFactor*-1);


                // Sentinel extremes, so the first clip seen sets both bounds.
                long clipStart= Int64.MaxValue;
                long clipEnd = Int64.MinValue;
                var newClips = false;
                foreach (SessionAudioClip clip in info.AudioClips)
                {
                    var found = false;
                    foreach (RecordingsModel.AudioClip modelClip in model.AudioClips)
                    {
                        // A clip counts as already known when an existing model clip's FileName
                        // contains the info clip's name. Re-transfers of a modified session
                        // therefore append only clips not seen before.
                        if (modelClip.FileName.Contains(clip.Name))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        newClips = true;

                        clipCount++;
                        duration += (clip.EndTime - clip.StartTime);

                        if (clip.StartTime < clipStart)
                        {
                            clipStart = clip.StartTime;
                        }
                        if (clip.EndTime > clipEnd)
                        {
                            clipEnd = clip.EndTime;
                        }
                        var aclip = new RecordingsModel.AudioClip
                                        {
                                            StartTime = clip.StartTime,
                                            EndTime = clip.EndTime,
                                            FileName = clip.Name,
                                        };
                        model.AudioClips.Add(aclip);
                        
                    }
                }
                // When any clip was added, the totals are recomputed over all clips, old and new.
                // DurationInMilliseconds is the sum of clip lengths with gaps excluded, and
                // StartTime and EndTime span the earliest start to the latest end. For example,
                // clips 0-100 and 200-300 give duration 200, start 0 and end 300. Without new
                // clips, the info file's start and end set above remain.
                if (newClips)
                {
                    long totalDuration = 0;
                    foreach (RecordingsModel.AudioClip modelClip in model.AudioClips)
                    {
                        totalDuration += (modelClip.EndTime - modelClip.StartTime);
                        if (modelClip.StartTime < clipStart)
                        {
                            clipStart = modelClip.StartTime;
                        }
                        if (modelClip.EndTime > clipEnd)
                        {
                            clipEnd = modelClip.EndTime;
                        }
                    }
                    model.DurationInMilliseconds = totalDuration;
                    model.StartTime = clipStart;
                    model.EndTime = clipEnd;
                }
            }
            return true;
        }
        /// <summary>
        /// Records one session metric. Null bookmark or clip lists count as zero, and
        /// pageTransitions is narrowed to int. The pen row supplies the serial number. Any
        /// exception propagates, and both callers catch and log it under DATAMETRICS, so a metric
        /// failure does not undo the recording already saved.
        /// </summary>
        private static void AddSessionMetric(RecordingsModel newRecording, long duration, long penID, bool modified, long pageTransitions, long annotatedPages)
        {
            int bookmarks = 0;
            if (newRecording.Bookmarks != null)
            {
                bookmarks = newRecording.Bookmarks.Count;
            }
            int audioClips = 0;
            if (newRecording.AudioClips != null)
            {
                audioClips = newRecording.AudioClips.Count;
            }
            PenModel pen = PenTable.CreateInstance().GetRow(penID);
            MetricsTable.AddSessionMetric(newRecording.RecordingGUID, audioClips, duration, newRecording.DateRecorded, (int)pageTransitions,
                                      bookmarks, annotatedPages, pen.SerialNumber, modified);
        }
        /// <summary>
        /// Extraction of all new recordings must succeed before any database write; otherwise the
        /// method returns false. Per recording, the steps run in a fixed order. ProcessInfoFile
        /// fills AudioClips, which ProcessBookmarkFile needs. Its info feeds
        /// CreateDatabaseSessionInfo. Then the recording row is saved, and finally the metric is
        /// added. A recording whose info file fails is neither saved nor counted, and the method
        /// still returns true.
        /// </summary>
        private static bool ProcessNewRecordings(string sourceRecordingsZipFile, long penID, IEnumerable<RecordingsFileInfo> recordingsFileInfos, Dictionary<long, RecordingsModel> newRecordings, UInt64 penRTCTime, DateTime penTransferDateTime, string backupFolder)
        {
            //Extract everything - we have new files
            if (!ExtractRecordingData(sourceRecordingsZipFile, penID, recordingsFileInfos, newRecordings, backupFolder))
            {
                return false;
            }
            
            //Read the info files from the audio data and setup the db
            foreach (KeyValuePair<long,RecordingsModel> newRecording in newRecordings)
            {
                SessionInfo info;
                long duration;
                int clipCount;
                if (ProcessInfoFile(newRecording.Value, penID, penRTCTime, penTransferDateTime,
                                                           out info,
                                                           out duration, out clipCount))
                {
                    ProcessBookmarkFile(penID, newRecording.Value);
                    long pageTransitions=0;
                    long annotatedPages=0;
                    // The unresolved rows carry this recording's ID as SessionID, and
                    // StrokeResolver loads the recording by that ID, which is why the recording
                    // row is saved just below.
                    CreateDatabaseSessionInfo(penID, info, newRecording.Value, out pageTransitions,out annotatedPages);
                    Logger.LogCategory(
                           string.Format(
                               "Adding session {0}, with {1} clips ({2} milliseconds), recorded on {3} with title '{4}' for smartpen {5}",
                               newRecording.Value.RecordingGUID, clipCount,
                               duration, newRecording.Value.DateRecorded, newRecording.Value.Name, penID), LoggerCategory);
                   
                    Logger.LogCategory(string.Format(
                        "Persisting {1} New Sessions for smartpen {0}", penID, newRecordings.Count), LoggerCategory);
                    RecordingsTable.CreateInstance().UpdateItem(newRecording.Value);
                    try
                    {                        
                        AddSessionMetric(newRecording.Value, duration, penID, false, pageTransitions, annotatedPages);
                    }catch(Exception e)
                    {
                        Logger.LogCategory("Error creating new session metric, "+e.Message, LoggerCategories.DATAMETRICS);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same sequence as ProcessNewRecordings, for recordings already in the database:
        /// extraction must fully succeed, then each parsed recording gets bookmarks, unresolved
        /// rows, a save and a metric flagged as modified.
        /// </summary>
        private static bool ProcessModifiedRecordings(string sourceRecordingsZipFile, long penID, IEnumerable<RecordingsFileInfo> recordingsFileInfos, Dictionary<long, RecordingsModel> modifiedRecordings, UInt64 penRTCTime, DateTime penTransferDateTime, string backupFolder)
        {
            if (!ExtractRecordingData(sourceRecordingsZipFile, penID, recordingsFileInfos, modifiedRecordings, backupFolder))
            {
                return false;
            }
            foreach (KeyValuePair<long,RecordingsModel> modRecording in modifiedRecordings)
            {
                //Keep the name already stored for the session, the info file may carry a different one.
                String Name = modRecording.Value.Name;
                SessionInfo info;
                long duration;
                int clipCount;
                if (ProcessInfoFile(modRecording.Value, penID, penRTCTime, penTransferDateTime, out info, out duration, out clipCount))
                {
                    modRecording.Value.Name = Name;
                    ProcessBookmarkFile(penID, modRecording.Value);
                    long pageTransitions = 0;
                    long annotatedPages = 0;
                    CreateDatabaseSessionInfo(penID, info, modRecording.Value, out pageTransitions, out annotatedPages);

                    Logger.LogCategory(string.Format("Modifying session {0}, with {1} clips ({2} milliseconds), recorded on {3} with title '{4}' for smartpen {5}",
                                  modRecording.Value.RecordingGUID, clipCount,
                                  duration, modRecording.Value.DateRecorded, modRecording.Value.Name, penID), LoggerCategory);
                    RecordingsTable.CreateInstance().UpdateItem(modRecording.Value);
                    try
                    {
                        AddSessionMetric(modRecording.Value, duration, penID, true,pageTransitions,annotatedPages);
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("Error creating modified session metric, " + e.Message, LoggerCategories.DATAMETRICS);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Entry point for a finished transfer. A missing archive returns true, meaning there is
        /// nothing to do. Each session found is classed as new or modified by looking up the
        /// recording for this pen and GUID. New recordings are processed before modified ones, and
        /// a false from the new-recordings step returns without touching the modified ones.
        /// </summary>
        public override bool ProcessExtractedData(PenDataExtractedArgs args)
        {
            Dictionary<long, RecordingsModel> newRecordings=new Dictionary<long, RecordingsModel>();
            Dictionary<long, RecordingsModel> modifiedRecordings = new Dictionary<long, RecordingsModel>();
            if (File.Exists(args.ExtractedDataFile))
            {
                //Create the pen folder if its not there yet
                if (!Directory.Exists(Paths.GetRecordingsFolder(args.penDatabaseID)))
                {
                    // Creates the general PenData folder when the pen's recordings folder is
                    // missing; ExtractRecordingData creates the pen's own recordings folder itself
                    // before extracting.
                    Directory.CreateDirectory(Paths.GetFolder(Paths.SpecialFolder.PenData));
                }

                //Get the new recordings
                List<RecordingsFileInfo> recordingsFileInfo;
                try
                {
                    recordingsFileInfo = GetRecordingInfoFromExtractedFile(args.ExtractedDataFile);
                }
                catch (Exception e)
                {
                    Logger.LogCategory("!!! Error processing data for paper replay for pen '" + args.penDatabaseID + "', " +e.Message, LoggerCategory);
                    return false;
                }
                // An archive with no session.info entries is logged and reported as success, so
                // the transfer is not retried for it.
                if (recordingsFileInfo.Count < 1)
                {
                    Logger.LogCategory("!!! No Sessions (Session.Info files) found in transferred paper replay file, Pen/Pen App problem.", LoggerCategory);
                    return true;
                }


                RecordingsTable table = RecordingsTable.CreateInstance();
                foreach (RecordingsFileInfo recordingFileInfo in recordingsFileInfo)
                {
                    // A stored recording for this pen and GUID makes the session a modified one.
                    // Otherwise a new row is created, carrying the GUID, the pen and the total
                    // audio size from the archive.
                    RecordingsModel rec = RecordingsTable.GetRecording(args.penDatabaseID, recordingFileInfo.GUID);
                    if (rec == null)
                    {
                        Logger.LogCategory(string.Format("New recording '{0}' found in transferred smartpen data, for smartpen {1}", recordingFileInfo.GUID, args.penDatabaseID), LoggerCategory);
                        rec = table.CreateRow();
                        rec.RecordingGUID = recordingFileInfo.GUID;
                        rec.PenID = args.penDatabaseID;
                        rec.Size = recordingFileInfo.AudioSizeBytes;
                        // Both dictionaries are keyed by row ID, and a second session with an ID
                        // already present is logged and skipped, so each recording goes through
                        // extraction and processing once per transfer.
                        if (newRecordings.ContainsKey(rec.ID))
                        {
                            Logger.LogCategory(string.Format("!!! Duplicate Session '{0}' found in transferred smartpen data, for smartpen {1}, ignoring...Contact pen team", recordingFileInfo.GUID, args.penDatabaseID), LoggerCategory);
                            continue;
                        }
                        newRecordings.Add(rec.ID, rec);

                    }
                    else
                    {
                        Logger.LogCategory(string.Format("Annotated recording '{0}' found in transferred smartpen data, for smartpen {1}", recordingFileInfo.GUID, args.penDatabaseID), LoggerCategory);
                        if (modifiedRecordings.ContainsKey(rec.ID))
                        {
                            Logger.LogCategory(string.Format("!!! Duplicate Session '{0}' found in transferred smartpen data, for smartpen {1}, ignoring...Contact pen team", recordingFileInfo.GUID, args.penDatabaseID), LoggerCategory);
                            continue;
                        }
                        modifiedRecordings.Add(rec.ID, rec);
                    }
                }

                if (newRecordings.Count < 1 && modifiedRecordings.Count < 1)
                {
                    Logger.LogCategory(string.Format("No new or modified recordings found for smartpen {0}, exiting.", args.penDatabaseID), LoggerCategory);
                    return true;
                }

                //Process new recordings
                if (newRecordings.Count > 0)
                {
                    Logger.LogCategory(string.Format("Processing {0} new recordings for smartpen {1}", newRecordings.Count, args.penDatabaseID), LoggerCategory);
                    if (!ProcessNewRecordings(args.ExtractedDataFile, args.penDatabaseID, recordingsFileInfo, newRecordings, args.penRTCTime, args.penTransferDateTime, args.SessionInfoBackupFolder))
                    {
                        return false;
                    }
                }
                if (modifiedRecordings.Count > 0)
                {
                    Logger.LogCategory(string.Format("Processing {0} modified recordings for smartpen {1}", modifiedRecordings.Count, args.penDatabaseID), LoggerCategory);
                    if (!ProcessModifiedRecordings(args.ExtractedDataFile, args.penDatabaseID, recordingsFileInfo, modifiedRecordings, args.penRTCTime, args.penTransferDateTime, args.SessionInfoBackupFolder))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion


        /// <summary>
        /// Asks for retry on failure and names where the archive is held: the transfer holding path
        /// for the source, application and paper copy, plus PaperReplayFileName, with a null copy
        /// written as "0". It declares no dependencies. File-system sources are always accepted;
        /// any other source only when its application GUID matches PaperReplayPenGUID.
        /// </summary>
        protected override bool CheckPluginWantsToProcess(ExtractionDataAvailable dataAvailable,
                                                          out ExtractionErrorHandlingMethod errorHandlingMethod,
                                                          out string relativeStorageFile, out List<String> dependencies)
        {
            //All we need is the zip file that was extracted from the pen
            errorHandlingMethod = ExtractionErrorHandlingMethod.FailWantRetry;
            relativeStorageFile = Paths.GetTransferHoldingPath(dataAvailable.SourceID, dataAvailable.ApplicationGUID,
                                                               dataAvailable.PaperProductCopy.GetValueOrDefault(0).ToString());
            relativeStorageFile = Path.Combine(relativeStorageFile, PaperReplayFileName);
            dependencies = null;

            //Dont care about app on file system
            if (dataAvailable.SourceExtractiontype == SourceExtractiontype.FileSystem)
            {
                return true;
            }
            return dataAvailable.ApplicationGUID.Equals(PaperReplayPenGUID);
        }

        #region Nested type: StrokeResolver

        /// <summary>
        /// Second extraction plugin that turns UnresolvedRecording rows written by
        /// CreateDatabaseSessionInfo into page media items and recording pages. It declares
        /// PaperReplayPlugin as its dependency and does its work only on the last item of a
        /// transfer. Rows whose notebook or page is not yet in the database are left for a later
        /// run.
        /// </summary>
        public class StrokeResolver : ExtractPlugin
        {
            public static readonly string UniqueIdentifier = @"7409bb8c-a99f-42f0-aaaa-39ea891fc1c6";
            public static readonly string PaperReplayPenGUID = @"com.quabenor.paperreplay.PaperReplay";
            public static readonly string PluginTitle = "Audio->Ink Mapping";
            public const string PaperReplayFileName = @"PaperReplayData.afd";
            private const string LoggerCategory = "PRStrokeResolver";

            /// <summary>
            /// Returned by GetProcessOrder; higher than the 200 used by PaperReplayPlugin.
            /// </summary>
            private const int ProcessOrder = 250;

            #region Overrides of ExtractPlugin

            protected override int GetProcessOrder()
            {
                return ProcessOrder;
            }

            public override string GetPluginTitle()
            {
                return PluginTitle;
            }

            public override string GetUniqueIdentifier()
            {
                return UniqueIdentifier;
            }

            #endregion

            /// <summary>
            /// Chooses which notebooks can be resolved now. It returns one notebook ID per distinct
            /// GUID, copy and revision key whose notebook exists in the Current state and whose
            /// content was transferred after the stroke. It returns null when there are none.
            /// </summary>
            private static long[] GetNotebookIDsToResolveSessionsFor(long penID, ResultSet<UnresolvedRecording> unresolvedItems)
            {
                Dictionary<String, long> notebookStateToCheck = new Dictionary<string, long>();
                foreach (KeyValuePair<long, UnresolvedRecording> item in unresolvedItems.Rows)
                {
                    // The key includes the revision, but the notebook lookup ignores it. Two keys
                    // that differ only by revision can therefore map to the same notebook ID, and
                    // the returned array can hold that ID more than once.
                    String key = item.Value.NotebookGUID + "_" + item.Value.NotebookCopy + "_" + item.Value.ArchiveRevision;
                    if (!notebookStateToCheck.ContainsKey(key))
                    {
                        NotebookModel notebook = NotebookTable.GetNotebookByGuidAndCopyAndState(penID, item.Value.NotebookGUID,
                                                                                    item.Value.NotebookCopy, NotebookModel.NotebookState.Current);
                        //There should only ever be 1 notebook with this state really, but opening a notebook on the pen may prduce 2 for 10 seconds or so
                        ulong? lastTransferTime = TransferHistoryTable.GetLastSuccessTransferTimeForNotebook(penID, item.Value.NotebookGUID,
                                                                                                        item.Value.NotebookCopy, 0);

                        // The last successful notebook transfer must be at or after the stroke
                        // start, so the strokes are already in the database. For example, stroke
                        // start 5000 and last transfer 4000 skip the row. A key is recorded only
                        // on success, so a later row with the same key is checked again.
                        if (notebook != null && lastTransferTime != null && lastTransferTime.Value >= item.Value.StrokeStartTime)
                        {
                            //Only do this, if the content of the notebook has been transferred to the database.
                            notebookStateToCheck.Add(key, notebook.ID);
                        }
                    }
                }
                Logger.LogCategory("There are " + notebookStateToCheck.Count + " unresolved unique Notebooks(that exist)->Sessions in the database, processing...", LoggerCategory);
                // Null rather than an empty array; the caller tests for null and stops.
                if (notebookStateToCheck.Count < 1)
                {
                    return null;
                }

                long[] uniqueNotebooks = new long[notebookStateToCheck.Count];
                notebookStateToCheck.Values.CopyTo(uniqueNotebooks, 0);
                return uniqueNotebooks;
            }
            /// <summary>
            /// Returns the rows whose notebook GUID and copy match the given notebook, ignoring
            /// revision. Its result only decides whether ResolveNotebookSessions logs and calls
            /// ResolveEntriesForNotebook for that notebook; a null set throws
            /// ArgumentNullException.
            /// </summary>
            private static List<UnresolvedRecording> GetUnresolvedRecordingsForNotebook(long notebookID, ResultSet<UnresolvedRecording> unresolvedItems)
            {
                if (unresolvedItems == null)
                {
                    throw new ArgumentNullException("");
                }
                List<UnresolvedRecording> items = new List<UnresolvedRecording>();

                NotebookModel notebook = NotebookTable.CreateInstance().GetRow(notebookID);
                foreach (KeyValuePair<long, UnresolvedRecording> row in unresolvedItems.Rows)
                {
                    if (row.Value.NotebookGUID.Equals(notebook.GUID) && row.Value.NotebookCopy == notebook.Copy)
                    {
                        items.Add(row.Value);
                    }
                }
                return items;
            }
            /// <summary>
            /// Copies the source page's media item list to every page linked from it and saves them
            /// in one batch. Any exception, including a null NotebookID on the source page, is
            /// logged and swallowed, so linked pages keep their stored items and the caller
            /// continues.
            /// </summary>
            private static void UpdateLinkedPages(PageModel sourcePage)
            {
                try
                {
                    // Update any clips on linked pages
                    ResultSet<LinkedPageModel> linkedPageResults = LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage(
                        sourcePage.NotebookID.Value, sourcePage.ID);

                    if (linkedPageResults.HasData())
                    {
                        Logger.LogCategory(
                            String.Format("{0} linked PR pages to be updated as a result of source page {1} change.",
                                          linkedPageResults.Rows.Count,
                                          sourcePage.ID), LoggerCategory);

                        List<PageModel> linkedPages = new List<PageModel>();
                        foreach (var data in linkedPageResults.Rows.Values)
                        {
                            var currentLinkedPage = PageTable.GetPage(data.DestNotebookID, data.DestPageID);

                            // Assigns the same list instance, so each linked page in memory shares
                            // the source page's list rather than a copy.
                            currentLinkedPage.MediaItems = sourcePage.MediaItems;

                            linkedPages.Add(currentLinkedPage);
                        }

                        PageTable.CreateInstance().UpdateItems(linkedPages);

                        Logger.LogCategory(
                            String.Format("Updated {0} PR linked pages as a result of source page {1} change.",
                                          linkedPageResults.Rows.Count,
                                          sourcePage.ID), LoggerCategory);

                    }
                }
                catch (Exception)
                {
                    Logger.LogCategory("Error updating PR data for linked pages, keeping pages as they were.", LoggerCategory);
                }
            }

            /// <summary>
            /// Resolves rows for one notebook. Each row's logical page number is converted to the
            /// notebook's page number. A MediaItem for the session is added to that page, and a
            /// recording page is added to the session. The resolved rows are then flagged and
            /// written back together. Rows for other notebooks, or for pages not yet stored, are
            /// left unchanged.
            /// </summary>
            private static void ResolveEntriesForNotebook(long penID, long notebookID, ResultSet<UnresolvedRecording> clipsToProcess)
            {
               NotebookModel notebook = NotebookTable.CreateInstance().GetRow(notebookID);
                long offset = notebook.FirstAllowedNotebookPageNumber;

                List<UnresolvedRecording> resoledItems = new List<UnresolvedRecording>();
                foreach (UnresolvedRecording unresolvedClip in clipsToProcess.Rows.Values)
                {
                    //Make sure they are from the correct notebook
                    NotebookModel unresnotebook = NotebookTable.GetNotebookByGuidAndCopyAndState(penID, unresolvedClip.NotebookGUID,unresolvedClip.NotebookCopy,NotebookModel.NotebookState.Current);
                    // The full row set is passed in, so this check keeps only rows whose Current
                    // notebook is this one; other rows wait for their own notebook's call.
                    if (unresnotebook == null || unresnotebook.ID !=  notebookID)
                    {
                        continue;
                    }

                    // Maps the pen's logical page number to the notebook's page number. For
                    // example, with FirstAllowedNotebookPageNumber 5, logical page 7 becomes page
                    // 3.
                    long pagenumber = unresolvedClip.LogicalPageNumber - offset + 1;

                    PageModel page = PageTable.GetPageByPageNumber(notebookID, pagenumber);
                    


                    //If the page is null, the page doesnt exist in the DB (yet?)
                    if (page == null)
                    {
                        // The row is not added to the resolved list, so it stays in the table and
                        // is tried again on a later transfer.
                        continue;
                    }
                    MediaItem medItem = new MediaItem(PaperReplayPlugin.UniqueIdentifier, unresolvedClip.SessionID);
                    // One MediaItem per session. The page is saved, and its linked pages updated,
                    // only when the list did not already contain an equal item, so repeated runs
                    // do not keep rewriting pages.
                    if (page.MediaItems == null || !page.MediaItems.Contains(medItem))
                    {
                        if (page.MediaItems == null)
                        {
                            page.MediaItems = new List<MediaItem>();
                        }
                        page.MediaItems.Add(medItem);
                        PageTable.CreateInstance().UpdateItem(page);
                        UpdateLinkedPages(page);
                    }

                    RecordingsModel session = RecordingsTable.CreateInstance().GetRow(unresolvedClip.SessionID);

                    // A session page is added only if the session does not already hold this page
                    // at this session offset. The annotation flag uses the same rule as
                    // CreateDatabaseSessionInfo: the stroke starts after the session's EndTime.
                    if (session.Pages == null || !session.ContainsPage(page.ID, unresolvedClip.SessionOffsetTime))
                    {
                        bool isAnnotation = (unresolvedClip.StrokeStartTime > (ulong) session.EndTime);
                        RecordingsModel.RecordingNotebookPage newRecordingPage = new RecordingsModel.RecordingNotebookPage(notebookID, page.ID, isAnnotation){
                            SessionOffset = unresolvedClip.SessionOffsetTime,
                            StrokeStartTime = unresolvedClip.StrokeStartTime,
                            StrokeEndTime = unresolvedClip.StrokeEndTime
                        };
                       
                        if (session.Pages == null)
                        {
                            session.Pages = new List<RecordingsModel.RecordingNotebookPage>();
                        }
                        session.Pages.Add(newRecordingPage);
                        // The session is reloaded and saved per row, so pages added by earlier
                        // rows in this loop are in the database before the next row's ContainsPage
                        // check.
                        RecordingsTable.CreateInstance().UpdateItem(session);
                    }
                    // Counted as resolved once the page exists, whether or not the page or session
                    // needed a change.
                    resoledItems.Add(unresolvedClip);
                    
                }
                // Resolved rows are flagged IsDeleting and handed to UpdateItems in one call after
                // the loop, so rows skipped above stay untouched.
                foreach (UnresolvedRecording resolvedClip in resoledItems)
                {
                    resolvedClip.IsDeleting = true;
                }
                UnresolvedRecordingTable.CreateInstance().UpdateItems(resoledItems);
            }
            /// <summary>
            /// Runs resolution for each chosen notebook. An exception is logged and stops the
            /// remaining notebooks; notebooks handled before it keep their written changes.
            /// </summary>
            private static List<long> ResolveNotebookSessions(long penID, IEnumerable<long> uniqueNotebooks, ResultSet<UnresolvedRecording> clipsToProcess)
            {
                List<long> retVal = new List<long>();
                if (clipsToProcess.HasData())
                {
                    try
                    {
                        // Loop through all of the unique notebook IDs and fix up the unresolved items
                        foreach (long notebookID in uniqueNotebooks)
                        {
                            List<UnresolvedRecording> unresolvedItems = GetUnresolvedRecordingsForNotebook(notebookID,
                                                                                                            clipsToProcess);

                            if (unresolvedItems.Count < 1)
                            {
                                Logger.LogCategory("No unresolved session entries found to resolve notebook '" + notebookID + "'", "STROKERESOLVER");
                            }
                            else
                            {
                                Logger.LogCategory(unresolvedItems.Count + " unresolved session entries found to resolve for notebook '" + notebookID + "'", "STROKERESOLVER");

                                //Resolve the entries for this notebook
                                ResolveEntriesForNotebook(penID, notebookID, clipsToProcess);
                            }
                        }
                    }catch(Exception e)
                    {
                        Logger.LogError(e);
                        Logger.LogCategory("Not cleaning up Resolved Session due to error.", LoggerCategory);
                        return retVal;
                    }
                }
                return retVal;
            }
            /// <summary>
            /// Loads every row of the unresolved table, not just this pen's, picks feasible
            /// notebooks for this pen and resolves them. It returns true in every path, including
            /// when the table is empty or no notebook qualifies.
            /// </summary>
            private static bool ResolveNotebookSessions(long penID)
            {
                UnresolvedRecordingTable unresRecording = UnresolvedRecordingTable.CreateInstance();
                if (!unresRecording.HasRows())
                {
                    return true;
                }

                //First check the DB to see if what we are processing was unresolved
                ResultSet<UnresolvedRecording> clipsToProcess =
                    unresRecording.ExecuteQuery(new SingleTableSelectAll());
                Logger.LogCategory("There are " + clipsToProcess.Rows.Count + " unresolved Sessions->Notebooks in the database, processing...", LoggerCategory);

                long[] uniqueNotebooks = GetNotebookIDsToResolveSessionsFor(penID, clipsToProcess);
                if (uniqueNotebooks == null)
                {
                    Logger.LogCategory("There are NO feasible notebooks in the library for the unresolved sessions, aborting...", LoggerCategory);
                    return true;
                }
                Logger.LogCategory("There are " + uniqueNotebooks.Length + " feasible notebooks in the library for the unresolved sessions, aborting...", LoggerCategory);
                ResolveNotebookSessions(penID, uniqueNotebooks, clipsToProcess);

                return true;
            }
            #region Overrides of ExtractPlugin

            public override bool ProcessExtractedData(PenDataExtractedArgs args)
            {
                // Resolution runs once per transfer, on the final item only; for example, with
                // TotalItems 4 it runs when ItemNumber is 3. The result is ignored and true is
                // always returned.
                if (args.ItemNumber == args.TotalItems - 1)
                {
                    Logger.LogCategory("Processing unresolved Notebook->Session information.", LoggerCategory);
                    ResolveNotebookSessions(args.penDatabaseID);
                }
                return true;
            }

            #endregion

            #region Plugin Router

            /// <summary>
            /// Always wants to process, with no storage file, fails without retry, and lists
            /// PaperReplayPlugin as its only dependency.
            /// </summary>
            protected override bool CheckPluginWantsToProcess(ExtractionDataAvailable dataAvailable,
                                                              out ExtractionErrorHandlingMethod errorHandlingMethod, out string relativeStorageFile, out List<String> dependencies)

            {

                errorHandlingMethod = ExtractionErrorHandlingMethod.Fail;
                relativeStorageFile = null;
                dependencies = new List<string>{PaperReplayPlugin.UniqueIdentifier};
                return true;
            }

            #endregion
        }

        #endregion
        #region Nested type: SessionInfoCreator

        public static class SessionInfoCreator
        {
            public static void CreateSessionInfoFile(string filename, RecordingsModel session)
            {
            }
        }

        #endregion
    }
}
