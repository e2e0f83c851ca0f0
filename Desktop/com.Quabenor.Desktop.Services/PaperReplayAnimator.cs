/*
 * Drives the paper replay animation: while a recording's audio plays, a 100 ms timer reads the
 * audio position and grows highlights over the pen strokes written at that moment. Static
 * AudioService session events switch a recording's highlights between active and inactive and
 * start or stop the timer. Stroke times and global point indexes are converted both ways, so a
 * highlight's point range can be compared with the audio clock and a clock time can be turned into
 * a point to end a partial highlight. When playback moves past the strokes of the shown page, the
 * animator picks the page that continues the replay and switches the viewer to it. Highlights are
 * found by IDs made of a type prefix, the recording ID and, for progress entries, a serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI.StrokeRendering.Highlighting;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using static com.Quabenor.Desktop.Views.Highlights.Highlights;
using com.Quabenor.Common.Controls.UI;

namespace com.Quabenor.Desktop.Services
{
    internal class PaperReplayAnimator
    {
        #region privateMembers
        private const string LOGGERCATEGORY = "PAPERREPLAYANIM";
        /// <summary>
        /// Timer period in milliseconds; GetPointForTime also uses it to snap to a stroke's end
        /// when less than one tick of the stroke is left.
        /// </summary>
        private const int RefreshRate = 100;
        /// <summary>
        /// Look-ahead window used by MigrateToNewPage: if the current page has a stroke ending
        /// within this many milliseconds of the audio position, the page is kept.
        /// </summary>
        private ulong _currentPageInterestTimeMilliseconds = 2000;
        /// <summary>
        /// MigrateToNewPage ignores other pages whose strokes all end within this margin past the
        /// audio position.
        /// </summary>
        private ulong _flickerInhibitTime = 500; //this prevents unnecessary flickering because of pen delay.

        private int _lastStrokePoint;
        /// <summary>
        /// Set for the length of a TimerTick so a tick that starts while another is still running
        /// returns at once.
        /// </summary>
        private bool ProcessingRequest = false;
        private bool _migratingPage;
        private long _lastRecordingID;
        /// <summary>
        /// Set by StopAnimation, PauseAnimation and SessionEnded; SessionStarted uses it to know
        /// the highlights need reactivating, and NewSessionLoaded uses it to detect a reload of the
        /// same recording.
        /// </summary>
        private bool _ended;
        /// <summary>
        /// Created stopped; only the Start, Continue, Pause and Stop methods change its schedule.
        /// </summary>
        private readonly Timer _timer;
        #endregion


        #region eventDefinitions

        public event AnimatorInitializedEvent AnimatorInitialized;
        /// <summary>
        /// sessionTime is the first page's offset from the recording start when raised from
        /// StartAnimationByTime, and the event's StartTime when raised from a session load.
        /// </summary>
        public delegate void AnimatorInitializedEvent(List<RecordingsModel.RecordingNotebookPage> pageTransitions, long recordingID, long sessionTime);

        public event PageTransitionOccuredEvent PageTransitionOccured;
        public delegate void PageTransitionOccuredEvent(long recordingID, long notebookID, long pageID);

        #endregion

        #region publicProperties

        /// <summary>
        /// When true, each tick also runs the annotation pass of AnimatePR after the pen-stroke
        /// pass.
        /// </summary>
        public bool AnimateAnnotations { get; set; }

        public ulong CurrentPageInterestTimeMilliseconds
        {
            get { return _currentPageInterestTimeMilliseconds; }
            set
            {
                _currentPageInterestTimeMilliseconds = value;
            }
        }

        public ulong FlickerInhibitTimeInMilliseconds
        {
            get { return _flickerInhibitTime; }
            set
            {
                _flickerInhibitTime = value;
            }
        }

        public long RecordingID { get; set; }

        /// <summary>
        /// Used when we trigger paper replay by selecting a paper replay strip. This offset attempts to be accurate to the printed dot when you press air tap on a strip.
        /// </summary>
        public ulong PlaybackStartOffsetInMilliseconds { get; set; }

        public bool AllowPageTransitions { get; set; }
        /// <summary>
        /// When false the page and session handlers do nothing, except that a session end still
        /// stops the timer.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Webviewer for which we animate on.
        /// </summary>
        public DesktopPageViewer PageViewer { get; set; }

        #endregion

        #region public methods

        protected void DoAnimatorInitialized(List<RecordingsModel.RecordingNotebookPage> transitionPages, long recordingID, long sessionTime)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = AnimatorInitialized;
            if (handler != null)
            {
                handler(transitionPages, recordingID, sessionTime);
            }
        }

        protected void DoPageTransitionOccured(long recordingID, long notebookID, long pageID)
        {
            var handler = PageTransitionOccured;
            if (handler != null)
            {
                handler(recordingID, notebookID, pageID);
            }
        }

        public void StopAnimation()
        {
            _ended = true;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void PauseAnimation()
        {
            // Same effect as StopAnimation; marking _ended makes the next SessionStarted turn the
            // inactive highlights back into active ones.
            _ended = true;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void StartAnimation()
        {
            // A due time of 0 runs the first tick at once, then every RefreshRate milliseconds.
            _timer.Change(0, RefreshRate);
        }

        public void ContinueAnimation()
        {
            _timer.Change(0, RefreshRate);
        }

        #endregion

        #region privae methods

        public PaperReplayAnimator(DesktopPageViewer pageViewer)
        {
            PageViewer = pageViewer;
            // The animator reacts to page changes in the viewer and to the audio session
            // lifecycle; nothing here starts the timer.
            PageViewer.PageChanged += PageViewerPageChanged;
            _timer = new Timer(TimerTick, null, Timeout.Infinite, Timeout.Infinite);
            AudioService.NewSessionLoaded += AudioServiceNewSessionLoaded;
            AudioService.SessionEnded += AudioServiceAudioPlayingEnded;
            AudioService.SessionUnloaded += AudioServiceSessionUnloaded;
            AudioService.SessionStarted += AudioServiceSessionStarted;
        }

        /// <summary>
        /// Converts a stroke time to a global point index on the current page, or -1 when no stroke
        /// has started by that time. The stroke index found in CurrentPageItem.Strokes is passed as
        /// an index into PageViewer.Strokes, so both lists must hold the same strokes in the same
        /// order.
        /// </summary>
        private long GetPointForTime(ulong time)
        {
            int strokeStart, strokeEnd;
            // First stroke whose time range contains the requested time.
            int strokeNum = PageViewer.CurrentPageItem.Strokes.FindIndex(toFind=> toFind.EndTime >= time && !(toFind.StartTime > time));
            if (strokeNum == -1)
            {
                //Line has not been found, we try to resolve by getting the last stroke for that timeframe.
                strokeNum = PageViewer.CurrentPageItem.Strokes.FindLastIndex(toFind => toFind.EndTime <= time && !(toFind.StartTime > time));
                if (strokeNum == -1)
                    return -1;
                
                GraphicsPathHelper.StrokeNumberToPointNumber(PageViewer.Strokes, strokeNum, out strokeStart, out strokeEnd);
                return strokeEnd;
            }
            _lastStrokePoint = strokeNum;
            GraphicsPathHelper.StrokeNumberToPointNumber(PageViewer.Strokes, strokeNum, out strokeStart, out strokeEnd);
            ulong totalInterval = PageViewer.CurrentPageItem.Strokes[strokeNum].EndTime - PageViewer.CurrentPageItem.Strokes[strokeNum].StartTime;
            // Points are assumed to be spread evenly over the stroke's duration. Example: a stroke
            // from 1000 to 1500 ms with 50 points gives 10 ms per point.
            ulong msPerPoint = totalInterval/(ulong)PageViewer.CurrentPageItem.Strokes[strokeNum].Points.Length;
            ulong timeIntoStroke = time - PageViewer.CurrentPageItem.Strokes[strokeNum].StartTime;
            // Continuing the example, at time 1200 the time into the stroke is 200 ms, which is 20
            // points in.
            ulong tickNum = timeIntoStroke/msPerPoint;
            ulong endPoint = (ulong)(strokeEnd - strokeStart) - tickNum;
            // With strokeStart 300 and strokeEnd 350, 30 points remain, 300 ms, so the result is
            // 320; at time 1460 only 4 points, 40 ms, remain, which is below one refresh, so
            // strokeEnd is returned and the stroke shows as complete.
            if (endPoint * msPerPoint < RefreshRate)
            {
                return strokeEnd;
            }
            return strokeStart + (long)tickNum;
        }

        /// <summary>
        /// Inverse of GetPointForTime: maps a global point index to its stroke, then to that
        /// stroke's start time plus the point's share of its duration. With the stroke above, point
        /// 320 gives 1000 + 20 × 10 = 1200.
        /// </summary>
        private long GetPointTime(long pointStart)
        {
            int strokeNum;
            GraphicsPathHelper.PointNumberToStrokeNumber(PageViewer.Strokes, (int)pointStart, out strokeNum);
            int strokeStart, strokeEnd;
            GraphicsPathHelper.StrokeNumberToPointNumber(PageViewer.Strokes, strokeNum, out strokeStart, out strokeEnd);
            long pointOffset = pointStart - strokeStart;
            ulong totalInterval = PageViewer.CurrentPageItem.Strokes[strokeNum].EndTime - PageViewer.CurrentPageItem.Strokes[strokeNum].StartTime;
            ulong msPerPoint = totalInterval / (ulong)PageViewer.CurrentPageItem.Strokes[strokeNum].Points.Length;
            var timeOffset = (int)((long)msPerPoint*pointOffset);
            var sessionTime = (long)PageViewer.CurrentPageItem.Strokes[strokeNum].StartTime;
            return timeOffset + sessionTime;
        }

        /// <summary>
        /// Starts playback of a recording by clock time and raises AnimatorInitialized. When the
        /// audio service already holds this recording, playback resumes at its current position;
        /// otherwise it starts at the first page's session offset.
        /// </summary>
        public void StartAnimationByTime(long sessionID, int? timeoffset)
        {
            RecordingID = sessionID;
            RecordingsModel recordingsModel = RecordingsTable.CreateInstance().GetRow(RecordingID);
            ulong sessionStartTime = (ulong)recordingsModel.StartTime;
            ulong playStartTime = 0;
            if (AudioService.CurrentRecordingModel != null && AudioService.CurrentRecordingModel.ID == sessionID)
            {
                playStartTime = (ulong)AudioService.CurrentPositionInRtc;
            }
            else if (recordingsModel.Pages != null && recordingsModel.Pages.Count > 0)
            {
                playStartTime = (ulong)recordingsModel.Pages[0].SessionOffset;
            }

            // Playback and the initialization event need at least one page; without pages only a
            // log line is written.
            if (recordingsModel.Pages != null && recordingsModel.Pages.Count > 0)
            {
                Logger.LogCategory("Paper replay for session " + sessionID + " Session Start Time:" + sessionStartTime + " Session Play position:" + sessionStartTime, LOGGERCATEGORY);
                AudioService.PlayClipByRtcTime(recordingsModel, (long)playStartTime);

                DoAnimatorInitialized(recordingsModel.Pages, recordingsModel.ID, (int)(recordingsModel.Pages[0].SessionOffset - (long)sessionStartTime));
            }
            else
            {
                Logger.LogCategory("!!Unable to find any pages for session " + sessionID + " and start by time selected in page view, desktop problem", LOGGERCATEGORY);
            }
        }
        /// <summary>
        /// Starts playback at the moment the pen drew the given point, moved back by
        /// PlaybackStartOffsetInMilliseconds.
        /// </summary>
        public void StartAnimationByPoint(long point, long sessionID)
        {
            RecordingID = sessionID;
            RecordingsModel recordingsModel = RecordingsTable.CreateInstance().GetRow(RecordingID);
            if (recordingsModel == null)
            {
                return;
            }
            ulong sessionStartTime = (ulong)recordingsModel.StartTime;
            ulong playStartTime = 0;
            ulong pageTime = (ulong)GetPointTime(point);
            // Every page whose stroke time window contains the point's time is checked and the
            // last match wins; with no match the play position stays 0. Example: StrokeStartTime
            // 50000, SessionOffset 12000 and a point time of 53000 give 15000.
            foreach (RecordingsModel.RecordingNotebookPage page in recordingsModel.Pages)
            {
                if (pageTime >= page.StrokeStartTime && pageTime <= page.StrokeEndTime)
                {
                    playStartTime = (ulong)page.SessionOffset + (pageTime - page.StrokeStartTime);
                }
            }
            // The offset is subtracted with a floor of 0 so the unsigned value cannot wrap; with
            // an offset of 1500 the example plays from 13500.
            playStartTime = playStartTime > PlaybackStartOffsetInMilliseconds ? playStartTime - PlaybackStartOffsetInMilliseconds : 0;
            Logger.LogCategory("Paper replay for session " + sessionID + " time offset:" + playStartTime + " Session Start Time:" + sessionStartTime + " Session Play position:" + (sessionStartTime + playStartTime), LOGGERCATEGORY);
            AudioService.PlayClipByRtcTime(recordingsModel, (long)playStartTime);
        }
        /// <summary>
        /// On a new page during playback, the timer is restarted and this recording's highlights on
        /// the page are made active, then the annotation highlights are drawn at once for the
        /// current audio position.
        /// </summary>
        void PageViewerPageChanged(PageModel newPage, PageModel oldPage)
        {
            if (!Enabled)
                return;

            if(AudioService.Playing)
            {
                ContinueAnimation();
                ConvertInactiveHighlightsToActive(AudioService.CurrentRecordingModel.ID);
            }
            try
            {
                // Exceptions from this immediate redraw are discarded so a page change never fails
                // because of the replay.
                AnimatePR((ulong)(AudioService.CurrentPositionInRtc), true);
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Replaces each inactive highlight of the recording on the current page with a playing
        /// background over the same point range, then clears the inactive ones and repaints. This
        /// only happens when the page has a paper replay media item for that recording.
        /// </summary>
        private void ConvertInactiveHighlightsToActive(long modelID)
        {
            //Removes the inactive highlights
            if(PageViewer.CurrentPageItem == null || PageViewer.CurrentPageItem.MediaItems == null)
                return;
            foreach (MediaItem item in PageViewer.CurrentPageItem.MediaItems)
            {
                if (item.MediaType == PaperReplayPlugin.UniqueIdentifier &&
                    item.MediaID == modelID)
                {
                    var inactiveHighlights = PageViewer.GetHighlightsForType(PaperReplayInactiveHighlight.
                                                                               PaperReplayInactiveID + "_" +
                                                                           modelID);

                    // The counter carries on from the pen-stroke highlights into the annotation
                    // highlights, so the new background IDs share one serial sequence.
                    int counter = 0;
                    foreach (PointHighlightArea pointHighlight in inactiveHighlights)
                    {
                        PointHighlightArea activeHighlight =
                        new PaperReplayPlayingBackground(modelID + "_" + counter, pointHighlight.StartPoint,
                                                         pointHighlight.EndPoint);
                        PageViewer.AddHighlight(activeHighlight);
                        counter++;
                    }

                    var inactiveAnnotationHighlights = PageViewer.GetHighlightsForType(PaperReplayInactiveAnnotationHighlight.
                                                                                         PaperReplayInactiveID + "_" + modelID);

                    foreach (PointHighlightArea item1 in inactiveAnnotationHighlights)
                    {
                        var activeHighlight = new PaperReplayAnnotationPlayingBackground(modelID + "_" + counter, item1.StartPoint,
                                                                                        item1.EndPoint);
                        PageViewer.AddHighlight(activeHighlight);
                        counter++;
                    }

                    PageViewer.ClearHighlightsByType(PaperReplayInactiveHighlight.PaperReplayInactiveID + "_" + modelID);
                    PageViewer.ClearHighlightsByType(PaperReplayInactiveAnnotationHighlight.PaperReplayInactiveID + "_" + modelID);
                    PageViewer.Invalidate();

                }
            }
        }
        /// <summary>
        /// Reverse of ConvertInactiveHighlightsToActive, and it also clears the foreground progress
        /// highlights of both kinds. The current page and its MediaItems are not checked here; both
        /// callers check them first.
        /// </summary>
        private void ConvertActiveHighlightsToInactive(long modelID)
        {
            foreach (MediaItem item in PageViewer.CurrentPageItem.MediaItems)
            {
                if (item.MediaType == PaperReplayPlugin.UniqueIdentifier &&
                    item.MediaID == modelID)
                {
                    var activeHighlights = PageViewer.GetHighlightsForType(PaperReplayPlayingBackground.
                                                                               PaperReplayPlayingBackgroundID + "_" +
                                                                           modelID);

                    // Serials are renumbered from 0 across both kinds, as in the active
                    // conversion.
                    int counter = 0;
                    foreach (var item1 in activeHighlights)
                    {
                        PointHighlightArea inactiveHighlight = new PaperReplayInactiveHighlight(modelID + "_" + counter, item1.StartPoint,
                                                                           item1.EndPoint);
                        PageViewer.AddHighlight(inactiveHighlight);
                        counter++;
                    }

                    var activeAnnotationHighlights = PageViewer.GetHighlightsForType(PaperReplayAnnotationPlayingBackground.
                                                                               PaperReplayPlayingBackgroundID + "_" + modelID);

                    foreach (var item1 in activeAnnotationHighlights)
                    {
                        PointHighlightArea inactiveHighlight = new PaperReplayInactiveAnnotationHighlight(modelID + "_" + counter, item1.StartPoint,
                                                                            item1.EndPoint);
                        PageViewer.AddHighlight(inactiveHighlight);
                        counter++;
                    }
                    PageViewer.ClearHighlightsByType(PaperReplayPlayingBackground.PaperReplayPlayingBackgroundID + "_" + modelID);
                    PageViewer.ClearHighlightsByType(PaperReplayAnnotationPlayingBackground.PaperReplayPlayingBackgroundID + "_" + modelID);
                    PageViewer.ClearHighlightsByType(PaperReplayPlayingForeground.PaperReplayPlayingForegroundID + "_" + modelID);
                    PageViewer.ClearHighlightsByType(PaperReplayAnnotationPlayingForeground.PaperReplayPlayingForegroundID + "_" + modelID);
                    PageViewer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Starts the timer when audio starts; after a stop, pause or end, the highlights are
        /// reactivated first and the ended flag is cleared.
        /// </summary>
        void AudioServiceSessionStarted(object sender, AudioService.SessionStartedEventArgs e)
        {
            if (!Enabled)
                return;
            StartAnimation();
            if (_ended)
            {
                ConvertInactiveHighlightsToActive(e.Model.ID);
                _ended = false;
            }
        }

        /// <summary>
        /// Activates the loaded recording's highlights and raises AnimatorInitialized, except when
        /// the same recording is loaded again after it ended.
        /// </summary>
        void AudioServiceNewSessionLoaded(object sender, AudioService.NewSessionLoadedEventArgs e)
        {
            if (!Enabled)
                return;
            ConvertInactiveHighlightsToActive(e.Model.ID);
            if(!_ended || e.Model.ID != _lastRecordingID) //If loading for a second time we don't fire start for PR
            {
                DoAnimatorInitialized(e.Model.Pages, e.Model.ID, e.StartTime);
                // Stores the RecordingID property, which the Start methods set, rather than the
                // loaded model's ID.
                _lastRecordingID = RecordingID;
            }
            _ended = false;
        }


        void AudioServiceSessionUnloaded(object sender, AudioService.SessionUnloadedEventArgs e)
        {
            // Reset so the next session load always raises AnimatorInitialized.
            _lastRecordingID = -1;
            if (e.Model == null)
                return;
            StopAnimation();
            if (PageViewer.CurrentPageItem == null || PageViewer.CurrentPageItem.MediaItems == null)
                return;
            ConvertActiveHighlightsToInactive(e.Model.ID);
        }

        /// <summary>
        /// The timer is stopped even when the animator is disabled; the highlights are only
        /// deactivated when enabled and a page with media items is shown.
        /// </summary>
        void AudioServiceAudioPlayingEnded(object sender, AudioService.SessionEndedEventArgs e)
        {
            StopAnimation();
            if (!Enabled)
                return;
            if (PageViewer.CurrentPageItem == null || PageViewer.CurrentPageItem.MediaItems == null)
                return;
            ConvertActiveHighlightsToInactive(e.Model.ID);
            _ended = true;
        }

        /// <summary>
        /// Decides whether replay at the given session time belongs on another page of the
        /// recording, and returns that page's IDs when it does. It needs transitions enabled, a
        /// current page and at least two pages in the recording.
        /// </summary>
        private bool MigrateToNewPage(ulong paperReplayTime, out long? newNotebookID, out long? newPageID)
        {

            newPageID = null;
            newNotebookID = null;

            if(!AllowPageTransitions)
                return false;

            if (PageViewer.CurrentPageItem == null)
                return false;

            //Only one page, no methodology to transfer.
            if(AudioService.CurrentRecordingModel.Pages == null || AudioService.CurrentRecordingModel.Pages.Count<2)
                return false;

            List<RecordingsModel.RecordingNotebookPage> allSessionPages = AudioService.CurrentRecordingModel.Pages;
            IStroke currentPageStroke = null;
            // Find returns the first stroke in list order that ends after the playback time, which
            // is the current page's upcoming stroke when strokes are stored in time order.
            if(PageViewer.CurrentPageItem.Strokes != null)
                currentPageStroke = PageViewer.CurrentPageItem.Strokes.Find(toFind=> toFind.EndTime > paperReplayTime);
            // The page is kept while that stroke ends within the interest window. Example: time
            // 10000 and window 2000 keep the page if the stroke ends by 12000.
            if(currentPageStroke != null && currentPageStroke.EndTime <= CurrentPageInterestTimeMilliseconds + paperReplayTime)
                return false;
            RecordingsModel.RecordingNotebookPage bestNotebookPage = null;
            IStroke bestStroke = null;
            // Among the other pages, the candidate is the one whose first stroke ending after time
            // plus the flicker margin starts earliest, and only if it starts before the current
            // page's upcoming stroke. Example: time 10000, margin 500, a stroke from 11000 to
            // 11800 wins against a current-page stroke starting at 14000.
            foreach (RecordingsModel.RecordingNotebookPage page in allSessionPages)
            {
                // Pages are compared by PageID only.
                if (page.PageID == PageViewer.CurrentPageID) 
                    continue;
                if (page.StrokeEndTime <= paperReplayTime + FlickerInhibitTimeInMilliseconds)
                    continue;

                // Each candidate page is loaded from the page table to read its strokes.
                PageModel p = PageTable.GetPage(page.NotebookID, page.PageID);
                if (p == null) continue;
                IStroke matchStroke = null;
                if(p.Strokes != null)
                    matchStroke = p.Strokes.Find(toFind => toFind.EndTime > (paperReplayTime + FlickerInhibitTimeInMilliseconds));
                if(matchStroke == null) 
                    continue;
                if((currentPageStroke !=null && matchStroke.StartTime < currentPageStroke.StartTime) || currentPageStroke==null)
                {
                    if (bestStroke == null || matchStroke.StartTime < bestStroke.StartTime)
                    {
                        bestNotebookPage = page;
                        bestStroke = matchStroke;
                    }
                }
                
            }
            
            if(bestNotebookPage != null)
            {
                newPageID = bestNotebookPage.PageID;
                newNotebookID = bestNotebookPage.NotebookID;
                return true;
            }
            //if there were no more pages to flip, but there is paperreplay after the page end, we move to the last page.
            if(currentPageStroke == null)
            {
                // The last page in the recording's page list is the fallback when the current page
                // has nothing left to play.
                newPageID = allSessionPages[allSessionPages.Count - 1].PageID;
                newNotebookID = allSessionPages[allSessionPages.Count - 1].NotebookID;
                // Determine if we are already on this page for this session. In that case return false so we don't get an unneccesary transition.
                if (newPageID != PageViewer.CurrentPageItem.ID || newNotebookID != PageViewer.CurrentPageItem.NotebookID)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Removes the foreground progress highlights for one serial of the current recording, so a
        /// segment that has not started yet shows no progress.
        /// </summary>
        private void RemoveIndexEntry(string indexValue,bool isAnnotation)
        {
            var matches = isAnnotation ? PageViewer.GetHighlightsForType(PaperReplayAnnotationPlayingForeground.PaperReplayPlayingForegroundID + "_"+AudioService.CurrentRecordingModel.ID+ "_" + indexValue) : 
                PageViewer.GetHighlightsForType(PaperReplayPlayingForeground.PaperReplayPlayingForegroundID + "_" + AudioService.CurrentRecordingModel.ID+"_" + indexValue);
            if (matches == null || matches.Count <= 0)
                return;
            foreach (var item in matches)
                PageViewer.RemoveHighlight(item);
        }

        /// <summary>
        /// Makes the foreground progress highlight for a serial cover the given point range: an
        /// existing one is changed in place through ChangeHighlight, otherwise a new one is created
        /// and added.
        /// </summary>
        private PointHighlightArea AddIndexEntryIfNotExists(string indexValue,int? startPoint,int? endPoint, bool annotation)
        {
            string serial = indexValue;
            string prID = annotation
                              ? PaperReplayAnnotationPlayingForeground.PaperReplayPlayingForegroundID + "_"+AudioService.CurrentRecordingModel.ID+"_" + serial
                              : PaperReplayPlayingForeground.PaperReplayPlayingForegroundID + "_"+AudioService.CurrentRecordingModel.ID+"_" + serial;
            
            List<PointHighlightArea> matches = PageViewer.GetHighlightsForType(prID);
            if (matches != null && matches.Count > 0)
            {
                PageViewer.ChangeHighlight(prID, startPoint, endPoint);
                return matches[0];
            }

            PointHighlightArea highlight = !annotation ? new PaperReplayPlayingForeground(AudioService.CurrentRecordingModel.ID+"_" + serial, startPoint, endPoint) :
                new PaperReplayAnnotationPlayingForeground(AudioService.CurrentRecordingModel.ID + "_" + serial, startPoint, endPoint);
            PageViewer.AddHighlight(highlight);
            return highlight;
        }

        /// <summary>
        /// Finds the session offset of the annotation page whose stroke start equals the given
        /// time, also accepting a page that starts exactly 13 ms earlier; returns 0 when none
        /// matches.
        /// </summary>
        private static long GetSessionOffsetForAnnotationStrokes(ulong strokeStart, ulong strokeEnd)
        {
            long sessionOffset=0;
            foreach (RecordingsModel.RecordingNotebookPage page in AudioService.CurrentRecordingModel.Pages)
            {
                if(page.IsAnnotation && (page.StrokeStartTime == strokeStart || page.StrokeStartTime == strokeStart-13))
                {
                    sessionOffset = page.SessionOffset;
                    break;
                }
            }
            return sessionOffset;
        }

        /// <summary>
        /// Brings every playing background of the current recording, pen strokes or annotations, in
        /// line with the audio time: a segment in the future loses its progress highlight, a
        /// finished one is fully covered, and the playing one is covered up to the point drawn at
        /// that time.
        /// </summary>
        private void AnimatePR(ulong paperReplayTime, bool isAnnotation)
        {
            List<PointHighlightArea> playingBackgrounds;
            if (!isAnnotation)
            {
                playingBackgrounds = PageViewer.GetHighlightsForType(PaperReplayPlayingBackground.PaperReplayPlayingBackgroundID + "_" + AudioService.CurrentRecordingModel.ID);
            }
            else
            {
                playingBackgrounds = PageViewer.GetHighlightsForType(PaperReplayAnnotationPlayingBackground.PaperReplayPlayingBackgroundID + "_" + AudioService.CurrentRecordingModel.ID);
            }
            if (playingBackgrounds != null && playingBackgrounds.Count > 0)
            {
                foreach (PointHighlightArea background in playingBackgrounds)
                {
                    // The third '_'-separated part of the background's ID is the serial shared
                    // with its foreground entry; an ID with fewer parts throws here.
                    string serial = background.HighlightID.Split('_')[2];
                    ulong startTime = (ulong)GetPointTime(background.StartPoint);
                    ulong endTime = (ulong)GetPointTime(background.EndPoint);
                    long pageOffset=-1;
                    // Annotation strokes carry their own times, so the span is shifted to the
                    // page's session offset. Example: strokes from 80000 to 81000 on a page at
                    // offset 20000 give pageOffset 60000 and a span of 20000 to 21000.
                    if (isAnnotation)
                    {
                        ulong sessionStartTime = (ulong) GetSessionOffsetForAnnotationStrokes(startTime, endTime);
                        pageOffset = (long)(startTime - sessionStartTime);
                        ulong length = endTime - startTime;
                        startTime = sessionStartTime;
                        endTime = startTime + length;
                    }
                    // Need to deactivate pr, or make sure it is in final state and deactivated because it is in the past.
                    if (startTime > paperReplayTime)
                    {
                        RemoveIndexEntry(serial, isAnnotation);
                    }
                    else if(endTime < paperReplayTime)
                    {
                         AddIndexEntryIfNotExists(serial, background.StartPoint, background.EndPoint, isAnnotation);
                    }
                    else 
                    {
                        int endOfHighlight;
                        if (isAnnotation)
                        {
                            if(pageOffset != -1)
                                endOfHighlight = (int)GetPointForTime(paperReplayTime + (ulong)pageOffset);
                            else
                                endOfHighlight = -1;
                        }
                        else
                        {
                            endOfHighlight = (int)GetPointForTime(paperReplayTime);
                        }
                        // A point of -1 means no stroke has started yet, so the highlight is left
                        // as it was.
                        if(endOfHighlight != -1)
                        {
                            AddIndexEntryIfNotExists(serial, background.StartPoint, endOfHighlight, isAnnotation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the paper replay animation to the current audio position
        /// and moves to another page when the replay continues there.
        /// </summary>
        private void TimerTick(object sender)
        {
            // System.Threading.Timer runs callbacks on pool threads and can start a new one before
            // the last has finished; such ticks are skipped.
            if (ProcessingRequest || _migratingPage) return;
            ProcessingRequest = true;
            try
            {
                if (!AudioService.Playing)
                {
                    // Once audio stops, the timer is halted until a start or continue call.
                    PauseAnimation();
                    return;
                }

                ulong sessionTime = (ulong)AudioService.CurrentPositionInRtc;

                long? notebookID;
                long? pageID;

                if (MigrateToNewPage(sessionTime, out notebookID, out pageID))
                {
                    if (pageID == null || notebookID == null)
                        return;
                    // The timer is paused during the switch; PageViewerPageChanged restarts it
                    // when audio is playing.
                    PauseAnimation();
                    DoPageTransitionOccured(AudioService.CurrentRecordingModel.ID, (long)notebookID, (long)pageID);
                    PageViewer.CurrentPageItem = PageTable.GetPage((long)notebookID, (long)pageID);
                }
               
                else
                {
                    // Errors while drawing are discarded so one bad tick does not stop later ones;
                    // the finally block still clears the busy flag.
                    try
                    {
                        AnimatePR(sessionTime, false);
                        if (AnimateAnnotations)
                            AnimatePR(sessionTime, true);
                    }
                    catch (Exception)
                    {}
                }
            }
            finally
            {
                ProcessingRequest = false;
            }
        }
#endregion
    }
}
