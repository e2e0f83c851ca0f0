using System;
using System.Collections.Generic;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;

namespace com.Quabenor.Common.Controls.UI.StrokeRendering.Highlighting
{
    /// <summary>
    /// Utility class for managing active highlights based on point number, and retrieving highlights for a given span of points.
    /// </summary>
    public static class StrokeHighlighter
    {
        /// <summary>
        /// Gets a list of highlight areas that begin or end at a given stroke point.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="highlightsToApply"></param>
        /// <param name="sourceHighlights"></param>
        public static void GetHighlightsForPoint(int startPoint,
                                                 out SortedDictionary<int, PointHighlightArea> highlightsToApply,
                                                 ICollection<KeyValuePair<string, PointHighlightArea>>
                                                     sourceHighlights)
        {
            // Passing startPoint as both range ends selects every area that starts at, ends at or
            // spans the point. The next-point result and the return value are discarded.
            int? highlightPoint;

            GetNextHighlights(startPoint, startPoint, out highlightPoint, out highlightsToApply, sourceHighlights);
        }

        /// <summary>
        /// Updates a list of highlights to find which highlight areas should be added or removed from the list at a given point.
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <param name="actionAreas"></param>
        /// <param name="highlightAreas"></param>
        public static void SetHighlightingForPoint(int currentPoint, SortedDictionary<int, PointHighlightArea> actionAreas,
                                                   SortedDictionary<int, PointHighlightArea> highlightAreas)
        {
            if (actionAreas == null || highlightAreas == null)
            {
                return;
            }

            // Removal uses actionArea.Key and adding uses ZOrder. These match only while
            // actionAreas is keyed by ZOrder, as GetNextHighlights builds it. The end test runs
            // before the start test, so an area whose start and end are both currentPoint stays
            // added.
            foreach (var actionArea in actionAreas)
            {
                if (actionArea.Value.EndPoint == currentPoint && highlightAreas.ContainsValue(actionArea.Value))
                {
                    // remove highlight and don't store next point as highlight region ended
                    highlightAreas.Remove(actionArea.Key);
                }

                // Add throws if a different area already occupies this ZOrder in highlightAreas.
                if (actionArea.Value.StartPoint == currentPoint && !highlightAreas.ContainsValue(actionArea.Value))
                {
                    // start highlighting at the next point
                    highlightAreas.Add(actionArea.Value.ZOrder, actionArea.Value);
                }
            }
        }

        /// <summary>
        /// Gets the list of highlights to be applied for a given set of highlights, between two stroke points, and also returns information about the next point that an update is needed at.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="highlightPoint"></param>
        /// <param name="highlightsToApply"></param>
        /// <param name="sourceHighlights"></param>
        /// <returns></returns>
        public static bool GetNextHighlights(int startPoint, int endPoint, out int? highlightPoint,
                                             out SortedDictionary<int, PointHighlightArea> highlightsToApply,
                                             ICollection<KeyValuePair<string, PointHighlightArea>> sourceHighlights)
        {
            if (sourceHighlights == null)
            {
                throw new ArgumentNullException("sourceHighlights");
            }

            // The output dictionary is assigned before the empty check, so callers always receive
            // a dictionary and never null.
            highlightsToApply = new SortedDictionary<int, PointHighlightArea>();

            var needNextupdateWithinHighlight = false;

            if (sourceHighlights.Count < 1)
            {
                highlightPoint = null;
                return false;
            }

            // int.MaxValue is a sentinel for "no point found" and becomes null at the end.
            highlightPoint = int.MaxValue;

            foreach (var highlight in sourceHighlights)
            {
                // When several areas share a ZOrder, the first one in enumeration order wins.
                if (highlightsToApply.ContainsKey(highlight.Value.ZOrder))
                {
                    // ignore second area since sorted dictionary can only support one item with zorder key
                    continue;
                }

                //ignore if the highlight is not inside the requested range
                if (highlight.Value.StartPoint < startPoint && highlight.Value.EndPoint < startPoint)
                {
                    continue;
                }
                if (highlight.Value.StartPoint > endPoint && highlight.Value.EndPoint > endPoint)
                {
                    continue;
                }

                // if highlight starts between startPoint and endPoint, need to render it
                if (highlight.Value.StartPoint >= startPoint && highlight.Value.StartPoint <= endPoint)
                {
                    if (!highlightsToApply.ContainsValue(highlight.Value))
                    {
                        highlightsToApply.Add(highlight.Value.ZOrder, highlight.Value);
                    }

                    if (highlight.Value.StartPoint > startPoint)
                    {
                        // highlight does not start at a good place
                        needNextupdateWithinHighlight = true;
                    }
                    highlightPoint = Math.Min(highlight.Value.StartPoint, highlightPoint.Value);
                }

                // if highlight end between startPoint and EndPoint
                if (highlight.Value.EndPoint >= startPoint && highlight.Value.EndPoint <= endPoint)
                {
                    // An area that both starts and ends inside the range reaches this branch
                    // already added. The check keeps Add from throwing on the duplicate key.
                    if (!highlightsToApply.ContainsValue(highlight.Value))
                    {
                        highlightsToApply.Add(highlight.Value.ZOrder, highlight.Value);
                    }

                    if (highlight.Value.EndPoint < endPoint)
                    {
                        needNextupdateWithinHighlight = true;
                    }

                    highlightPoint = Math.Min(highlight.Value.EndPoint, highlightPoint.Value);
                }

                // if the highlight overlaps the complete span including begin and end, and ignore any points until highlight ends or when needed based on other smaller highlights
                if (highlight.Value.StartPoint <= startPoint && highlight.Value.EndPoint >= endPoint)
                {
                    if (!highlightsToApply.ContainsValue(highlight.Value))
                    {
                        highlightsToApply.Add(highlight.Value.ZOrder, highlight.Value);
                    }

                    highlightPoint = startPoint;
                    // don't set needNextupdateWithinHighlight intentionally as the region does not end before endpoint; updates are driven by other highlights through the 'highlightPoint' information.
                }
            }

            // Any non-null result lies within [startPoint, endPoint].
            if (highlightPoint == int.MaxValue)
            {
                highlightPoint = null;
            }
            // True when some area begins after startPoint or ends before endPoint, meaning
            // highlighting changes inside the span.
            return needNextupdateWithinHighlight;
        }
    }
}
