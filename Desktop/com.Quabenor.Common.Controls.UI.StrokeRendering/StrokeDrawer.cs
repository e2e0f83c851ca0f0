using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Collections;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using System.Drawing;
using com.Quabenor.Common.Controls.UI.StrokeRendering.Highlighting;

namespace com.Quabenor.Common.Controls.UI.StrokeRendering {
	public static class StrokeDrawer {
		/// <summary>
		/// Lowest z-order of the main stroke range; highlights below it are drawn under the strokes.
		/// </summary>
		public const int ZOrderLowForMainStrokes = 1000;
		/// <summary>
		/// Highest z-order of the main stroke range; highlights above it are drawn over the strokes.
		/// </summary>
		public const int ZOrderHighForMainStrokes = 1500;

		#region private utility methods
		private static bool IsSubPathRenderingNeeded(int pointToCheckStart, int pointToCheckEnd, int containerStart, int containerEnd) {
			if ((pointToCheckStart >= containerStart && pointToCheckStart <= containerEnd) //start
				|| (pointToCheckEnd >= containerStart && pointToCheckEnd <= containerEnd) // end
				|| (pointToCheckStart <= containerStart && pointToCheckEnd >= containerEnd)) // contains
			{
				//at least one of these in the middle?
				if (pointToCheckStart > containerStart) {//start
					return true;
				}
				else if (pointToCheckEnd < containerEnd)//end
				{
					return true;
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}

		public static bool PointInHighlight(int highlighStartPoint, int highlighEndPoint, int pointStart, int pointCount) {
			//does this get any part of point 1, 100%, any part of 100, or any part of both
			if (highlighStartPoint >= pointStart && highlighStartPoint <= (pointStart - 1) + pointCount) {
				//this one gets part of pointA
				return true;
			}
			else if (highlighEndPoint >= pointStart && highlighEndPoint <= (pointStart - 1) + pointCount) {
				//this one gets part of pointB
				return true;
			}
			else if (highlighStartPoint <= pointStart && highlighEndPoint >= (pointStart - 1) + pointCount) {
				//this one gets both coupletons and everything in between.
				return true;
			}
			else {
				return false;
			}

		}

		private static void DrawRegularStroke(GraphicsPath gpToDraw, Pen strokePen, float strokeScale, Graphics g) {
			using (Pen p = (Pen)strokePen.Clone()) {
				p.Width = p.Width * strokeScale;
				g.DrawPath(p, gpToDraw);
			}
		}

		private static bool DrawHighlight(PointHighlightArea highlight, int startPoint, int lastPoint
											, GraphicsPath gpToDraw, Graphics g, float strokeScale, int globalPoint) {
			if (PointInHighlight(highlight.StartPoint, highlight.EndPoint, startPoint, lastPoint - startPoint)) {
				if (IsSubPathRenderingNeeded(highlight.StartPoint, highlight.EndPoint, startPoint, lastPoint)) {//draw highlight as partial path.
					PointF[] allPoints = gpToDraw.PathPoints;
					int numberOfPointsToDraw;
					if (highlight.EndPoint - startPoint > gpToDraw.PointCount) {
						numberOfPointsToDraw = gpToDraw.PointCount;
					}
					else {
						numberOfPointsToDraw = highlight.EndPoint - startPoint;
					}

					using (Pen p = highlight.HighlightPen) {
						p.Width = p.Width * strokeScale;
						for (int i = Math.Max(0, highlight.StartPoint - startPoint); i <= numberOfPointsToDraw - 2; i++) {
							g.DrawLine(p, allPoints[i].X, allPoints[i].Y
								, allPoints[i + 1].X, allPoints[i + 1].Y);
						}
					}
				}
				else {//draw highlight as entire highlight (mask)
					using (Pen p = highlight.HighlightPen) {
						p.Width = p.Width * strokeScale;

						g.DrawPath(p, gpToDraw);
					}
				}
				return true;
			}
			else {
				return false;
			}
		}

		private static void DrawHighlightsAndStrokes(int? firstHighlightStroke, ref int pointsSoFar, Graphics g, float strokeScale
							, SortedDictionary<int, PointHighlightArea> srcHighlightsToApply, ICollection<int> strokesWithHighlighting
							, GraphicsPathIterator gpi, Pen strokePen, int strokeNumber) {
			using (GraphicsPath gpToDraw = new GraphicsPath()) {
				bool isClosed; gpi.NextSubpath(gpToDraw, out isClosed);
				RectangleF currentPathBounds = gpToDraw.GetBounds();
				if (!currentPathBounds.IntersectsWith(g.ClipBounds)) {//if clip is out of the bounds of this doesn't output anything. Complete Occlusion.
					pointsSoFar += gpToDraw.PointCount;
				}
				else {
					if (strokesWithHighlighting == null || strokesWithHighlighting.Count < 1 || !strokesWithHighlighting.Contains(strokeNumber) || !firstHighlightStroke.HasValue || strokeNumber < firstHighlightStroke) {
						///Draw regular stroke if no highlights apply to this stroke
						DrawRegularStroke(gpToDraw, strokePen, strokeScale, g);
						pointsSoFar += gpToDraw.PointCount;
					}
					else {
						///Copy the list so we don't modify it
						SortedDictionary<int, PointHighlightArea> highlightsToApply = new SortedDictionary<int, PointHighlightArea>(srcHighlightsToApply);
						bool highlightRendered = false;
						bool baseStrokeRendered = false; //as distinct from a highlight rendered.
						foreach (KeyValuePair<int, PointHighlightArea> kvp in highlightsToApply) {
							if (kvp.Key < ZOrderLowForMainStrokes) {//render highlights that are BELOW normal strokes. ie Form Fields.
								DrawHighlight(kvp.Value, pointsSoFar, pointsSoFar + gpToDraw.PointCount - 1, gpToDraw, g, strokeScale, pointsSoFar);
							}

							if ((kvp.Key >= ZOrderLowForMainStrokes) && (kvp.Key <= ZOrderHighForMainStrokes)) {
								if (!highlightRendered) {
									highlightRendered = DrawHighlight(kvp.Value, pointsSoFar, pointsSoFar + gpToDraw.PointCount - 1, gpToDraw, g, strokeScale, pointsSoFar);
								}
								else {
									DrawHighlight(kvp.Value, pointsSoFar, pointsSoFar + gpToDraw.PointCount - 1, gpToDraw, g, strokeScale, pointsSoFar);
								}
							}
							//If we're no longer in the primary-z range and haven't yet rendered a highlight
							//then draw the base
							if (!highlightRendered && kvp.Key > ZOrderHighForMainStrokes) {
								DrawRegularStroke(gpToDraw, strokePen, strokeScale, g);
								baseStrokeRendered = true;
							}
							if (kvp.Key > ZOrderHighForMainStrokes) {
								//highlights rendered in higher z-ranges.
								DrawHighlight(kvp.Value, pointsSoFar, pointsSoFar + gpToDraw.PointCount - 1, gpToDraw, g, strokeScale, pointsSoFar);
							}
						}


						//We haven't drawn any highlights for this stroke, we need to draw the main stroke color.
						if (!baseStrokeRendered && !highlightRendered) {
							DrawRegularStroke(gpToDraw, strokePen, strokeScale, g);
						}
						pointsSoFar += gpToDraw.PointCount;
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Build the z-ordered list of highlights and the list of strokes they touch.
		/// </summary>
		/// <param name="firstHighlightStroke">The lowest stroke number touched by any highlight</param>
		/// <param name="masterHighlights">List of highlights to apply, along with the minimum zorder that each 
		/// must be applied to (ie Selection must be applied before React - if the selection has the exact same
		/// ZOrder as the Reacted item.
		/// </param>
		/// <param name="strokes">Object containing a GraphicsPath of all strokes to render</param>
		/// <param name="strokesWithHighlighting">Stroke numbers touched by at least one highlight</param>
		private static SortedDictionary<int, PointHighlightArea> CreateStokeHighlightList(out int? firstHighlightStroke
			, IEnumerable<KeyValuePair<string, PointHighlightArea>> masterHighlights, GraphicsPath strokes, out List<int> strokesWithHighlighting) {
			SortedDictionary<int, PointHighlightArea> highlightsToApply = new SortedDictionary<int, PointHighlightArea>(new ZOrderComparer());
			strokesWithHighlighting = new List<int>();
			firstHighlightStroke = null;
			foreach (KeyValuePair<string, PointHighlightArea> kvpTemp in masterHighlights) {
				//all we care about is make sure we don't read a property while its being written to (also written as a atomic).
				//no other reading from the HighlightArea should ever be interupted or resumed.
				int highlightStart, highlightEnd, zorder;
				lock (kvpTemp.Value) {
					highlightStart = kvpTemp.Value.StartPoint;
					highlightEnd = kvpTemp.Value.EndPoint;
					zorder = kvpTemp.Value.ZOrder;
				}
				while (highlightsToApply.ContainsKey(zorder)) zorder++;
				highlightsToApply.Add(zorder, kvpTemp.Value);
				int firstStroke, lastStroke;
				GraphicsPathHelper.PointNumberToStrokeNumber(strokes, highlightStart, out firstStroke);
				GraphicsPathHelper.PointNumberToStrokeNumber(strokes, highlightEnd, out lastStroke);

				for (int i = firstStroke; i <= lastStroke; i++) {
					if (!strokesWithHighlighting.Contains(i)) {
						strokesWithHighlighting.Add(i);
					}
				}
				if (!firstHighlightStroke.HasValue || firstHighlightStroke > firstStroke) {
					firstHighlightStroke = firstStroke;
				}
			}
			return highlightsToApply;
		}

		/// <summary>
		/// Setup the graphics object for fast output, if requested.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="quick"></param>
		/// <param name="antiAlias"></param>
		private static void SetupStrokeDrawerQuality(Graphics g, bool quick, bool antiAlias) {
			//Performance increase when not rendering to the final screen (during live view)
			if (!quick) {
				g.SmoothingMode = antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			}
			else {
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				g.CompositingQuality = CompositingQuality.HighSpeed;
				g.SmoothingMode = antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
				g.PixelOffsetMode = PixelOffsetMode.Half;//prevents graphical threads with normal dot pen.
			}
			g.InterpolationMode = InterpolationMode.NearestNeighbor;
			g.CompositingQuality = CompositingQuality.HighSpeed;
		}

		/// <summary>
		/// Draw the strokes of a GraphicsPath, along with any number of highlights on top of the strokes.
		/// </summary>
		/// <param name="g">Graphics object</param>
		/// <param name="strokePen">Pen used to draw strokes with unless highlighted</param>
		/// <param name="strokes">GraphicsPath containing all the points</param>
		/// <param name="firstStroke">The first stroke to draw</param>
		/// <param name="lastStroke">The last stroke to draw</param>
		/// <param name="strokeScale">If the graphics surface isn't where strokePen was specified, 
		/// it needs to be scaled to be visible.</param>
		/// <param name="highlights">Array of points to collections of points to highlight. 
		///	The array index indicates ZOrder (0 being first) 
		///	each highlight of the same ZOrder will be applied in the order they appear in the list.
		///	If a highlight is applied to part of a stroke, the first highlight in the list
		///	and all highlights of a lower ZOrder will be under the stroke, the remaining highlights
		///	will be above the stroke.
		///	A threading caution: Point highlights are atomic and lockable, 
		///	to lock a single highlight simply uses the standard "lock(Obj) {...}"
		///	in text based list will keep their order.
		///	</param>
		public static void DrawStrokes(Graphics g, Pen strokePen, GraphicsPath strokes, int firstStroke, int? lastStroke, float strokeScale, ICollection<KeyValuePair<string, PointHighlightArea>> highlights, bool quick, bool antiAlias) {
			if (strokePen == null) throw new ArgumentNullException("strokePen");
			if (strokes == null) return;
			SortedDictionary<int, PointHighlightArea> highlightsToApply = new SortedDictionary<int, PointHighlightArea>();
			int? firstHighlightStroke = null;
			List<int> strokesWithHighlighting = null;
			if (highlights != null) {
				highlightsToApply = CreateStokeHighlightList(out firstHighlightStroke, highlights, strokes, out strokesWithHighlighting);
			}
			using (GraphicsPathIterator gpi = new GraphicsPathIterator(strokes)) {
				int start = firstStroke;
				int end = lastStroke ?? gpi.SubpathCount;
				int pointsSoFar = 0;
				GraphicsState gc = g.Save(); // Mono: BeginContainer drops the page transform
				SetupStrokeDrawerQuality(g, quick, antiAlias);
				for (int p = start; p <= end; p++) {
					DrawHighlightsAndStrokes(firstHighlightStroke, ref pointsSoFar, g, strokeScale, highlightsToApply, strokesWithHighlighting, gpi, strokePen, p);
				}
				g.Restore(gc);
			}
		}
	}
}
