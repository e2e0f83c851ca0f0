/*
 * Moves the recorded sessions of already migrated pens from an older library into the recordings
 * store. DoSessionMigration asks GetSessionList for the sessions of the given pens that have no
 * recording yet. It sorts them by pen, queries the pen's source folder for Session.info files and
 * passes each session to MigrateSession. MigrateSession finds the session folder, parses its info
 * file and checks that every listed clip has an .aac file. CopySessionFiles then copies or moves
 * the info, audio and bookmark files, and StoreSession fills a new recordings row and saves it.
 * Failed steps are logged and usually skip just that session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities;
using FileSystem = com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.LDSlim.DAL;
using com.Quabenor.LDSlim.Model;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine;
namespace MigrationTool.MigrationStages
{
    /// <summary>
    /// Holds the migration window only for progress reporting; all per-session work is static and
    /// shares no instance state.
    /// </summary>
    public class MigrateSessions
    {
        #region MigrationStages methods

        /// <summary>
        /// Window whose status text and progress bar change while sessions migrate; its pbStatus
        /// value is read back to advance the bar.
        /// </summary>
        private readonly Migration _migrationUI;
        public MigrateSessions(Migration migrationUI)
        {
            _migrationUI = migrationUI;
        }

        /// <summary>
        /// migratedPens holds pen row ids, the same ids GetSessionList resolves through the pen
        /// table. When no session qualifies it returns before touching the UI.
        /// </summary>
        public void DoSessionMigration(List<long> migratedPens)
        {
            var sessionsToMigrate = GetSessionList(migratedPens);
            if (sessionsToMigrate.Count < 1)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Found No sessions to migrate, Skipping migration", "SESSION_MIGRATION");
                return;
            }

            com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Found " + sessionsToMigrate.Count + " sessions to migrate", "SESSION_MIGRATION");

            _migrationUI.UpdateStatusMessage(Properties.Resources.MIGRATIONSTAGE_SESSION);
            // Bar range runs from 0 to the number of qualifying sessions, starting at 0.
            _migrationUI.UpdateProgressBar(0, sessionsToMigrate.Count, 0);
            // Sorting by PenID groups each pen's sessions together; the comparison against
            // currLoadedPen below decides when the info-file query is run again.
            sessionsToMigrate.Sort(new MigratingSessionsByPen());


            // Starting at Int64.MinValue makes the first session always run the info-file query.
            long currLoadedPen = Int64.MinValue;
            ResultSet<BaseFileModel> infoFilesForPen = null;
            foreach (var sessionToMigrate in sessionsToMigrate)
            {
                // The bar advances before the session is processed, so skipped sessions still
                // count toward the total set above.
                _migrationUI.UpdateProgressBar( null, null, _migrationUI.pbStatus.Value +1);
                if (sessionToMigrate.PenID != currLoadedPen)
                {
                    // The pen's serial number names its folder under the source library, e.g.
                    // SourceLibraryLocation/<serial>; every .info file beneath it, at any depth,
                    // comes back in infoFilesForPen.
                    var convertedPen = com.Quabenor.Desktop.Database.Tables.PenTable.CreateInstance().GetRow(sessionToMigrate.PenID);
                    var sourceDir = MigrationDefinitions.SourceLibraryLocation;
                    sourceDir = Path.Combine(sourceDir, convertedPen.SerialNumber);
                    var fileRefTable = new FileReferenceTableManager<BaseFileModel>();
                    infoFilesForPen=fileRefTable.ExecuteQuery(new QuerySelectInfoFiles(sourceDir));
                }
                // Paperless sessions are found by GUID under the Paperless folder, so they go
                // ahead without info-file rows; for any other session, missing rows end the whole
                // migration and later sessions in the list are not processed.
                if ((infoFilesForPen!=null && infoFilesForPen.Rows != null) || sessionToMigrate.Paperless)
                {
                    MigrateSession(sessionToMigrate, infoFilesForPen);
                }
                else
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("No Session.Info files to migrate, Aborting", "SESSION_MIGRATION");
                    return;
                }
            }
        }

        /// <summary>
        /// Fills newSession from the migration record and parsed info, shifts bookmark times onto
        /// one continuous timeline across clips, totals duration and size from the copied AAC
        /// files, and saves the row with UpdateItem. bookmarkFiles is expected to be the paths left
        /// by CopySessionFiles; a file that fails to parse is logged and left out.
        /// </summary>
        private static void StoreSession(RecordingsModel newSession, SessionMigrationData sessionToMigrate,
                                         SessionInfo sessionInfo, string[] bookmarkFiles)
        {
            var bookmarks = new List<BookmarkFile>();
            // With an empty array no parser is created and every bookmark step below is skipped.
            if (bookmarkFiles.Length > 0)
            {
                var bookmarksParser = new BookmarkFileParser();
                foreach (var bookmarkFile in bookmarkFiles)
                {
                    try
                    {
                        var thisFile = bookmarksParser.ReadBookmarkFile(bookmarkFile);
                        bookmarks.Add(thisFile);
                    }
                    catch (Exception ex)
                    {
                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                                "!!! error parsing bookmark file '" + bookmarkFile + "', " + ex.Message + ". Skipping...",
                                "BOOKMARK");
                    }
                }
            }
            // Recorded date, GUID, name, pen and on-pen flag come from the old session list, while
            // end and pen start times come from the parsed info file.
            newSession.DateRecorded = sessionToMigrate.Recorded;
            newSession.EndTime = sessionInfo.EndTime;
            newSession.PenSessionStartTime = sessionInfo.StartTime;
            newSession.RecordingGUID = sessionToMigrate.SessionGUID;
            newSession.Name = sessionToMigrate.SessionName;
            newSession.PenID = sessionToMigrate.PenID;
            newSession.OnPen = sessionToMigrate.OnPen;

            // offset is the summed length of all clips before the current one. Example: clips
            // 0–5000 and 10000–13000 give offset 5000 for the second clip, so a bookmark value of
            // 1200 in its file becomes 6200.
            long offset = 0;
            {
                int bookMarkCount = 0;
                {
                    foreach (var sessionAudioFile in sessionInfo.AudioClips)
                    {

                        if (newSession.AudioClips == null)
                        {
                            newSession.AudioClips = new List<RecordingsModel.AudioClip>(sessionInfo.AudioClips.Count);
                        }
                        var newClip = new RecordingsModel.AudioClip
                                          {
                                              StartTime = sessionAudioFile.StartTime,
                                              EndTime = sessionAudioFile.EndTime,
                                              FileName = sessionAudioFile.Name

                                          };
                        newSession.AudioClips.Add(newClip);
                        if (bookmarks.Count > 0)
                        {
                            // A bookmark file pairs with a clip when its file name, upper-cased
                            // with .BOOKMARK replaced by .AAC, equals the upper-cased clip name,
                            // e.g. clip1.bookmark matches CLIP1.aac; Find returns the first such
                            // file or null.
                            var currBookmark = bookmarks.Find(toFind =>
                                                              Path.GetFileName(toFind.Filename).ToUpper().Replace(".BOOKMARK", ".AAC").Equals(
                                                                  newClip.FileName.ToUpper()));
                            if (currBookmark != null)
                            {
                                for (int c = 0; c < currBookmark.Bookmarks.Count; c++)
                                {
                                    bookMarkCount++;
                                    // Times are changed in place inside the parsed BookmarkFile,
                                    // so the shifted values are the ones saved below; the cast
                                    // truncates offset to int.
                                    currBookmark.Bookmarks[c] += (int) offset;
                                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                                        "Adding Bookmark " + bookMarkCount + " for session '" +
                                        sessionInfo.Name + "' Time:" + currBookmark.Bookmarks[c], "BOOKMARK");
                                }
                            }
                        }
                        offset += (newClip.EndTime - newClip.StartTime);
                    }
                    // sessionStartTime ends as the smallest clip StartTime, e.g. clips starting at
                    // 10000 and 4000 give 4000.
                    long? sessionStartTime = null;

                    foreach (var newModelAudioClip in newSession.AudioClips)
                    {
                        if (!sessionStartTime.HasValue || (sessionStartTime > newModelAudioClip.StartTime && sessionStartTime.HasValue))
                        {
                            sessionStartTime = newModelAudioClip.StartTime;
                        }
                        // Adds each clip's length to whatever DurationInMilliseconds the new row
                        // already holds.
                        newSession.DurationInMilliseconds +=
                            (newModelAudioClip.EndTime - newModelAudioClip.StartTime);

                        // Looks for the clip under the pen's recordings folder, then a folder
                        // named by the session GUID, which is also the folder name MigrateSession
                        // passes to CopySessionFiles.
                        var aacFileName =
                            FileSystem.Paths.GetRecordingsFolder(
                                sessionToMigrate.PenID);
                        aacFileName = Path.Combine(aacFileName,
                                                   newSession.RecordingGUID);
                        aacFileName = Path.Combine(aacFileName,
                                                   newModelAudioClip.FileName);
                        // if an AAC file doesn't exist, its copy failed, so the session is not persisted
                        if (File.Exists(aacFileName))
                        {
                            var fileInfo = new FileInfo(aacFileName);
                            newSession.Size += fileInfo.Length;
                        }
                        else
                        {
                            com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                                "Unable to locate one of the copied AAC files for session '" + newSession.ID +
                                "', file:'" + aacFileName + "', aborting persist.", "SESSION_MIGRATION");
                            // Returning here skips UpdateItem, so a session with any missing clip
                            // file is not saved, while files already transferred stay where they
                            // are.
                            return;
                        }
                    }

                    {
                        if (bookmarks.Count > 0)
                        {
                            int bookCount = 0;
                            foreach (var bookmark in bookmarks)
                            {
                                bookCount += bookmark.Bookmarks.Count;
                            }
                            com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Found " + bookCount + " bookmarks, saving", "BOOKMARK");
                            // Bookmarks from every parsed file are appended in file order, not
                            // sorted by time.
                            foreach (var bookmark in bookmarks)
                            {
                                foreach (var bookmarkTime in bookmark.Bookmarks)
                                {
                                    newSession.Bookmarks.Add(
                                        new RecordingsModel.Bookmark(bookmarkTime));
                                }
                            }
                        }
                        if (sessionStartTime != null)
                        {
                            // StartTime is set only when at least one clip was seen; otherwise the
                            // row keeps the value it came with.
                            newSession.StartTime = sessionStartTime.Value;
                        }


                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                            "Persisting Session Data in database for session '" + newSession.ID + "' (" + sessionToMigrate.SessionGUID + ") Name:" +
                            sessionToMigrate.SessionName + " StartTime:" + newSession.StartTime +
                            ",EndTime:" + newSession.EndTime, "SESSION_MIGRATION");
                        // UpdateItem writes the row created in MigrateSession, now carrying clips,
                        // bookmarks, duration and size.
                        com.Quabenor.Desktop.Database.Tables.RecordingsTable.CreateInstance().UpdateItem(newSession);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first info-file row whose full path ends, ignoring case, with the GUID and
        /// Session.info joined by Path.Combine, or null when the result set has no data or no row
        /// matches.
        /// </summary>
        private static BaseFileModel FindModelForSessionGuid(string guid, ResultSet<BaseFileModel> infoFilesForPen)
        {
            if(!infoFilesForPen.HasData())
            {
                return null;
            }
            var toFind = Path.Combine(guid,"Session.info");
            BaseFileModel toRet = null;
            foreach(var infofile in infoFilesForPen.Rows)
            {
                if (infofile.Value.ModelFullPath.ToUpper().EndsWith(toFind.ToUpper()))
                {
                    toRet = infofile.Value;
                    break;
                }
            }
            return toRet;
        }
        /// <summary>
        /// Copies or moves, as MigrationDefinitions.CopyFiles says, the info file, then the AAC
        /// files, then the bookmark files into a folder named sessionName under the pen's
        /// recordings folder, with the My Documents part of that path swapped for
        /// DestinationLocation. Returns false if the info file or any AAC file fails, leaving files
        /// already transferred in place; a bookmark failure is only logged and true is still
        /// returned.
        /// </summary>
        private static bool CopySessionFiles(string sessionFolder, string sessionName, long penID, string sessionFileName, string[] aacFiles, ref string[] bookmarkFiles)
        {
            // The incoming value is discarded and the list is rebuilt from the source folder, so
            // it and the destination paths built below share one order.
            bookmarkFiles = Directory.GetFiles(sessionFolder, "*.bookmark");
            var destFolder = (FileSystem.Paths.GetRecordingsFolder(penID));
            // The swap only happens where the recordings path contains the My Documents path;
            // otherwise the folder is unchanged.
            destFolder = destFolder.Replace(FileSystem.Paths.GetFolder(FileSystem.Paths.SpecialFolder.MyDocuments), MigrationDefinitions.DestinationLocation);
            destFolder = Path.Combine(destFolder, sessionName);
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }
            try
            {
                var srcFile = sessionFileName;
                var destFile = Path.Combine(destFolder, Path.GetFileName(sessionFileName));
                if (MigrationDefinitions.CopyFiles)
                {
                    File.Copy(srcFile, destFile, true);
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Session.Info File for session '" +
                                                                               sessionName + "' copied", "SESSION_MIGRATION");
                }
                else
                {
                    // In move mode an existing destination file is kept and the source left in
                    // place, so File.Move is never called onto a file that is already there.
                    if (!File.Exists(destFile))
                    {
                        File.Move(srcFile, destFile);
                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Session.Info File for session '" +
                                                                                   sessionName + "' moved", "SESSION_MIGRATION");
                        
                    }
                }
            }
            catch (Exception ex)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Unable to copy Info File for session '" +
                                                                           sessionName +"':"+ex.Message + ", skipping", "SESSION_MIGRATION");
                return false;
            }
            try
            {
                // One failed AAC transfer stops the loop and the whole session.
                foreach (var aacFile in aacFiles)
                {
                    if (MigrationDefinitions.CopyFiles)
                    {
                        File.Copy(aacFile, Path.Combine(destFolder, Path.GetFileName(aacFile)), true);
                    }
                    else
                    {
                        if (!File.Exists(Path.Combine(destFolder, Path.GetFileName(aacFile))))
                        {
                            File.Move(aacFile, Path.Combine(destFolder, Path.GetFileName(aacFile)));
                        }
                    }
                }
                if (MigrationDefinitions.CopyFiles)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("AAC Files for session '" +
                                                                               sessionName + "' copied", "SESSION_MIGRATION");
                }
                else
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("AAC Files for session '" +
                                                                               sessionName + "' moved", "SESSION_MIGRATION");
                }
            }
            catch (Exception ex)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Unable to copy one of the AAC Files for session '" +
                                                                           sessionName + "' ex:" + ex.Message + ", skipping", "SESSION_MIGRATION");
                return false;
            }
            if (bookmarkFiles.Length > 0)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Bookmark Files found in folder '" +
                                                                           sessionFolder + "' for session '" +
                                                                           sessionName + "', Copying", "SESSION_MIGRATION");
                try
                {
                    // Destination paths are gathered in the same order as the source array.
                    var destBookmarkFiles = new string[bookmarkFiles.Length];
                    int x = 0;
                    foreach (var bookmarkFile in bookmarkFiles)
                    {

                        if (MigrationDefinitions.CopyFiles)
                        {
                            File.Copy(bookmarkFile, Path.Combine(destFolder, Path.GetFileName(bookmarkFile)), true);
                        }
                        else
                        {
                            if (!File.Exists(Path.Combine(destFolder, Path.GetFileName(bookmarkFile))))
                            {
                                File.Move(bookmarkFile, Path.Combine(destFolder, Path.GetFileName(bookmarkFile)));
                            }
                        }
                        // The destination path is recorded even when the move was skipped because
                        // the file already existed there.
                        destBookmarkFiles[x] = Path.Combine(destFolder, Path.GetFileName(bookmarkFile));
                        x++;
                    }
                    if (MigrationDefinitions.CopyFiles)
                    {
                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Bookmark Files for session '" +
                                                                                   sessionName + "' copied", "SESSION_MIGRATION");
                    }
                    else
                    {
                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Bookmark Files for session '" +
                                                                                   sessionName + "' moved", "SESSION_MIGRATION");
                    }
                    // Assigned only after every bookmark is handled; on an exception the caller
                    // keeps the source paths.
                    bookmarkFiles = destBookmarkFiles;
                }
                catch (Exception ex)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                        "Unable to copy a bookmark file for session '" +
                        sessionName + "' ex:" + ex.Message + ", ignoring it", "SESSION_MIGRATION");
                }
            }
            return true;
        }

        /// <summary>
        /// Paperless sessions resolve to SelectedLibraryLocation/Paperless/Sessions/&lt;GUID&gt;;
        /// others use the directory of the matching Session.info row. Returns null after logging
        /// when no info file matches.
        /// </summary>
        private static string GetSessionFolder(SessionMigrationData sessionToMigrate,
                                               ResultSet<BaseFileModel> infoFilesForPen)
        {
            string srcFolder;
            if (sessionToMigrate.Paperless)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Session is Paperless, ignoring Info File requirement.", "SESSION_MIGRATION");
                srcFolder = Path.Combine(MigrationDefinitions.SelectedLibraryLocation,
                                                   "Paperless");
                srcFolder = Path.Combine(srcFolder,
                                                   "Sessions");
                srcFolder = Path.Combine(srcFolder,
                                                   sessionToMigrate.SessionGUID);
            }
            else
            {
                var infoFileModel = FindModelForSessionGuid(sessionToMigrate.SessionGUID,
                                                            infoFilesForPen);
                if (infoFileModel == null)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! Cannot find info file for session '" +
                                                                               sessionToMigrate.SessionGUID +
                                                                               "', skipping session", "SESSION_MIGRATION");
                    return null;
                }
                srcFolder = infoFileModel.ModelDirectory;
            }
            return srcFolder;
        }

        /// <summary>
        /// Runs one session end to end: folder lookup, info parse, audio cross-check, file
        /// transfer, then StoreSession. Each failed step logs and returns, so nothing is saved for
        /// that session and DoSessionMigration moves on to the next.
        /// </summary>
        public static void MigrateSession(SessionMigrationData sessionToMigrate,
                                          ResultSet<BaseFileModel> infoFilesForPen)
        {

            // The original GUID names the destination folder and appears in every log line for
            // this session.
            var origSessionGuid = sessionToMigrate.SessionGUID;
            // get/check session folders for old source files
            var srcFolder = GetSessionFolder(sessionToMigrate, infoFilesForPen);
            if (srcFolder == null)
            {
                return;
            }

            // Paperless sessions also need a Session.info in their folder; without one both parse
            // attempts fail and the session is skipped.
            var infoFilename = Path.Combine(srcFolder, "Session.info");
            SessionInfo info;
            try
            {
                var v2InfoReader = new SessionInfoFileReaderV2(infoFilename);
                info = v2InfoReader.ParseInfoFile();
            }
            catch (Exception ex)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! Cannot parse info file for session '" +
                                                                           origSessionGuid + "', Trying alternate method", "SESSION_MIGRATION");
                try
                {
                    var v2InfoReader = new SessionInfoFileReaderV2(infoFilename);
                    // The second attempt passes true to the reader; if it also throws, both
                    // messages are logged together and the session is skipped.
                    info = v2InfoReader.ParseInfoFile(true);
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Alternative method for session '" +
                                                                               origSessionGuid + "' worked", "SESSION_MIGRATION");
                }
                catch (Exception ex2)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! Still Cannot parse info file for session '" +
                                                                               origSessionGuid + "'" + ex.Message+"-->"+ex2.Message + ", Skipping", "SESSION_MIGRATION");
                    return;
                }
            }
            var audioFiles = Directory.GetFiles(srcFolder, "*.aac");


            if (audioFiles.Length < 1)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! No Audio Files found in folder '" +
                                                                           srcFolder + "' for session '" +
                                                                           origSessionGuid + "', skipping", "SESSION_MIGRATION");
                return;
            }
            // Bookmarks are optional; an empty array only means no bookmarks are stored.
            var bookmarkFiles = Directory.GetFiles(srcFolder, "*.bookmark");
            if (bookmarkFiles.Length < 1)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("No Bookmarks found in folder '" +
                                                                           srcFolder + "' for session '" +
                                                                           origSessionGuid + "', ignoring bookmarks", "SESSION_MIGRATION");
            }

            com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("found " + audioFiles.Length +
                                                                       " AAC files in folder '" + srcFolder +
                                                                       "' for session '" + origSessionGuid +
                                                                       "', Cross checking with info file", "SESSION_MIGRATION");

            // Every clip named in the info file needs an .aac file whose path ends with that name,
            // ignoring case; one missing clip skips the session. Extra .aac files not listed in
            // the info file are not rejected and are transferred too.
            foreach (var sessionAudioFile in info.AudioClips)
            {
                bool found = false;
                foreach (var aacFile in audioFiles)
                {
                    if (aacFile.ToUpper().EndsWith(sessionAudioFile.Name.ToUpper()))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                        com.Quabenor.Common.Debugging.Logging.Logger.LogCategory(
                            "!!! Missing Audio File '" + sessionAudioFile.Name + "' for session '" +
                            origSessionGuid + "', skipping", "SESSION_MIGRATION");
                        return;
                }
            }

            com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("All " + info.AudioClips.Count +
                                                                               " AAC files exist in folder '" +
                                                                               srcFolder + "' for session '" +
                                                                               origSessionGuid + "', Copying", "SESSION_MIGRATION");
            // bookmarkFiles goes by ref so StoreSession reads the destination paths when every
            // bookmark transfer succeeded.
            if (!CopySessionFiles(srcFolder, origSessionGuid, sessionToMigrate.PenID, infoFilename, audioFiles,
                             ref bookmarkFiles))
            {
                return;
            }
            // The row is created only after all files have been transferred.
            RecordingsModel newSession = RecordingsTable.CreateInstance().CreateRow();
            StoreSession(newSession, sessionToMigrate, info, bookmarkFiles);

        }

        /// <summary>
        /// Builds migration records for every session of the given pen ids found in Sessions.xml at
        /// the selected database location, leaving out any whose pen id and GUID already have a
        /// recording. Returns an empty list for null or empty input or when no pen has sessions.
        /// </summary>
        public static List<SessionMigrationData> GetSessionList(List<long> pens)
        {
            var toRet = new List<SessionMigrationData>();
            if (pens == null || pens.Count < 1)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! No Pens selected for migration, skipping session migration.", "SESSION_MIGRATION");
                return toRet;
            }
            var sessionDAL = SessionDAL.CreateInstance("Sessions.xml", MigrationDefinitions.SelectedDatabaseLocation);
            var allPenSessions = new List<SessionListModel>();
            foreach (var pen in pens)
            {
                // The pen row supplies the serial number by which the old session list is looked
                // up.
                var priorPen = com.Quabenor.Desktop.Database.Tables.PenTable.CreateInstance().GetRow(pen);
                var penSessions = sessionDAL.SelectSessionsForPen(priorPen.SerialNumber);
                if (penSessions == null || penSessions.Count < 1)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! No sessions found for smartpen '" +
                                                                               priorPen.SerialNumber + " (" +
                                                                               priorPen.Name + ")'.", "SESSION_MIGRATION");
                }
                else
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Found " + penSessions.Count +
                                                                               " sessions for smartpen '" +
                                                                               priorPen.SerialNumber + " (" +
                                                                               priorPen.Name + ")'.", "SESSION_MIGRATION");
                    foreach (var session in penSessions)
                    {
                        // PenSerial is overwritten with the pen row id as text so it can be parsed
                        // back into PenID below; the serial itself is not carried into the record.
                        session.PenSerial = pen.ToString();
                        allPenSessions.Add(session);
                    }
                }
            }

            if (allPenSessions.Count < 1)
            {
                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! No sessions found for selected smartpens", "SESSION_MIGRATION");
                return toRet;
            }

            foreach (var newSession in allPenSessions)
            {
                // A session with no pages is marked paperless, which changes how GetSessionFolder
                // finds its files and lets it pass without info-file rows.
                var toadd = new SessionMigrationData
                                {
                                    SessionGUID = newSession.SessionGUID,
                                    SessionName = newSession.SessionName,
                                    PenID = Int32.Parse(newSession.PenSerial),
                                    Recorded = newSession.Recorded,
                                    SessionFileStartTime = newSession.StartTime,
                                    SessionFileEndTime = newSession.EndTime,
                                    Paperless = !newSession.HasPages,
                                    OnPen = newSession.OnPen
                                };

                // An existing recording for this pen id and GUID means the session was migrated
                // before, so running again skips it.
                var existingSession = RecordingsTable.GetRecording(
                    toadd.PenID, toadd.SessionGUID);
                if (existingSession != null)
                {
                    com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("!!! Session '" + toadd.SessionGUID + " (" + toadd.SessionName + ")' already exists in 2.0, skipping", "SESSION_MIGRATION");
                    continue;
                }

                com.Quabenor.Common.Debugging.Logging.Logger.LogCategory("Session '" + toadd.SessionGUID + " (" + toadd.SessionName + ")' does not exist in 2.0, Migrating", "SESSION_MIGRATION");
                toRet.Add(toadd);
            }
            return toRet;
        }

        #endregion

        /// <summary>
        /// Carries one session from the old session list through the migration steps; PenID holds
        /// the pen row id, not the serial number.
        /// </summary>
        public class SessionMigrationData
        {
            public DateTime Recorded { get; set; }
            public String SessionGUID { get; set; }
            public String SessionName { get; set; }
            public long SessionFileStartTime { get; set; }
            public long SessionFileEndTime { get; set; }
            public long PenID { get; set; }
            public Boolean Paperless { get; set; }
            public Boolean OnPen { get; set; }
        }
    }
}
