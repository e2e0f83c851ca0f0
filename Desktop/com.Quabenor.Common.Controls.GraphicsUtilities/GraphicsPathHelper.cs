/*
 * Slices GraphicsPath objects by point index and converts between point positions and subpath
 * (stroke) indices. GraphicsPathSub does the slicing. It walks subpaths with a
 * GraphicsPathIterator, skips whole subpaths before the start, copies the tail of a split subpath,
 * appends whole subpaths that fit and finishes with the head of the next one. GraphicsPathLeft and
 * GraphicsPathRight are prefix and suffix wrappers around it. The other methods each open their
 * own iterator and read subpath start and end indices to map stroke numbers to point ranges and
 * back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Common.Controls.GraphicsUtilities
{
	public static class GraphicsPathHelper
	{
		/// <summary>
		/// Each locking method uses its own static lock, so a call blocks only other calls to that
		/// same method, not calls to the other methods.
		/// </summary>
		private static object convertToPointLock = new object();
		private static object convertToStrokeLock = new object();
		private static object getPointLock = new object();
		private static object subLock = new object();

		/// <summary>
		/// Returns the points from startPosition to the end; for a 10-point path and startPosition
		/// 6 it asks GraphicsPathSub for 4 points starting at index 6.
		/// </summary>
		public static void GraphicsPathRight(GraphicsPath sourcePath, out GraphicsPath outputPath, int startPosition)
		{
			GraphicsPathSub(sourcePath, out outputPath, sourcePath.PointCount - startPosition, startPosition);
		}

		/// <summary>
		/// Returns the first length points; GraphicsPathSub cuts a length larger than the path down
		/// to the point count.
		/// </summary>
		public static void GraphicsPathLeft(GraphicsPath sourcePath, out GraphicsPath outputPath, int length)
		{
			GraphicsPathSub(sourcePath, out outputPath, length, 0);
		}

		/// <summary>
		/// Reports the whole path as ranges whose upper ends are SubpathCount and PointCount, the
		/// same end values PointNumberToStrokeNumber treats specially.
		/// </summary>
		public static void GetPathPointAndStrokeBounds(GraphicsPath path, out int startStroke, out int endStroke,
			out int startPoint, out int endPoint)
		{
			startStroke = 0;
			startPoint = 0;
			endPoint = path.PointCount;
			using (GraphicsPathIterator gpi = new GraphicsPathIterator(path))
			{
				endStroke = gpi.SubpathCount;
			}
		}

		/// <summary>
		/// Copies length points starting at point index startIndex into a new path, keeping subpath
		/// boundaries where whole subpaths fit. A zero length gives null output, a start at the
		/// very end gives an empty path, and a length past the end is cut to the points that
		/// remain.
		/// </summary>
		public static void GraphicsPathSub(GraphicsPath sourcePath, out GraphicsPath output, int length, int startIndex)
		{
			lock (subLock)
			{
				if (sourcePath == null)
				{
					throw new ArgumentNullException("sourcePath");
				}

				// If bailing early
				if (length == 0)
				{
					output = null;
					return;
				}

				if (sourcePath.PointCount == 0)
				{
					throw new ArgumentException("No Points in graphics path to split", "sourcePath");
				}

				// With 10 points, startIndex 6 and length 8, length is cut to 4.
				long count = sourcePath.PointCount;
				if (count < length + startIndex)
				{
					length = (int)(count - startIndex);
				}
				if (count < startIndex)
				{
					throw new ArgumentOutOfRangeException("startIndex");
				}

				// Only true when startIndex is 0, since any other start has already reduced length
				// below count, so a full-length request returns a clone.
				if (count == length)
				{
					output = (GraphicsPath) sourcePath.Clone();
					return;
				}

				if (length == 0)
				{
					output = new GraphicsPath();
					return;
				}

				output = new GraphicsPath();
				using (GraphicsPathIterator gpi = new GraphicsPathIterator(sourcePath))
				{
					gpi.Rewind();
					long pointsSkipped = 0L;
					using (GraphicsPath temp = new GraphicsPath())
					{
						// If bailing early, no need to do the first stroke. 
						if (startIndex != 0)
						{
							// Grab the first stroke;
							bool isClosed;
							// Skips whole subpaths until one reaches or crosses startIndex; on
							// leaving, temp holds that subpath and pointsSkipped counts only the
							// subpaths before it unless the boundary matched exactly.
							while (pointsSkipped < startIndex)
							{
								gpi.NextSubpath(temp, out isClosed);
								if (temp.PointCount + pointsSkipped >= startIndex)
								{
									if (temp.PointCount + pointsSkipped == startIndex)
									{
										pointsSkipped = pointsSkipped + temp.PointCount;
									}
									break;
								}
								pointsSkipped = pointsSkipped + temp.PointCount;
							}
							// if not starting Right on, grab out points from current subpath to start path
							if (pointsSkipped != startIndex)
							{
								// With subpaths of 4 and 4 points and startIndex 6, pointsSkipped
								// stays 4, so points 2 and 3 of the second subpath are copied with
								// their type bytes.
								long startPoint = startIndex - pointsSkipped;
								long pointsInArray = temp.PointCount - startPoint;
								// Copy ends of points brought over to new array;
								PathData pathData = temp.PathData;
								byte[] dataTypes = new byte[pointsInArray];
								PointF[] dataPoints = new PointF[pointsInArray];
								Array.Copy(pathData.Points, startPoint, dataPoints, 0L, pointsInArray);
								Array.Copy(pathData.Types, startPoint, dataTypes, 0L, pointsInArray);
								using (GraphicsPath gp = new GraphicsPath(dataPoints, dataTypes))
								{
									output.AddPath(gp, false);
								}
								// Loads the next subpath so appending continues after the split
								// one.
								gpi.NextSubpath(temp, out isClosed);
							}
							else
							{
								gpi.NextSubpath(temp, out isClosed);
							}
						}
						// Appends whole subpaths while they fit in length; the first one that
						// would overflow stays in temp for the partial copy below.
						while (output.PointCount < length)
						{
							if (temp.PointCount == 0)
							{
								bool isClosed;
								gpi.NextSubpath(temp, out isClosed);
							}
							if (output.PointCount + temp.PointCount <= length)
							{
								// A single-point output is rebuilt as a line from that point to
								// itself before the next subpath is appended.
								if (output.PointCount == 1)
								{
									GraphicsPath rename = output;
									output = new GraphicsPath();
									output.AddLine(rename.PathPoints[0], rename.PathPoints[0]);
								}
								output.AddPath(temp, false);
								bool isClosed;
								gpi.NextSubpath(temp, out isClosed);
							}
							else
							{
								break;
							}
						}
						// Fills the remainder from the start of temp; only a remainder of two or
						// more points is copied.
						if (length - output.PointCount > 1)
						{
							long finalPointsCount = length - output.PointCount;
							PathData pathData = temp.PathData;
							byte[] dataTypes = new byte[finalPointsCount];
							PointF[] dataPoints = new PointF[finalPointsCount];
							Array.Copy(pathData.Points, 0L, dataPoints, 0L, finalPointsCount);
							Array.Copy(pathData.Types, 0L, dataTypes, 0L, finalPointsCount);
							using (GraphicsPath gp = new GraphicsPath(dataPoints, dataTypes))
							{
								output.AddPath(gp, false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the subpath holding point pointNumber - 1, treating pointNumber as a count of
		/// points; 0 maps to stroke 0 and PointCount maps to SubpathCount.
		/// </summary>
		public static void PointNumberToStrokeNumber(GraphicsPath strokes, int pointNumber, out int strokeNumber)
		{
			if (strokes == null)
			{
				throw new ArgumentNullException("strokes");
			}

			int count = strokes.PointCount;
			int currentStroke = -1;
			strokeNumber = 0;

			if (pointNumber == 0)
			{
				return;
			}

			using (GraphicsPathIterator gpi = new GraphicsPathIterator(strokes))
			{
				int subpathCount = gpi.SubpathCount;
				if (pointNumber == strokes.PointCount)
				{
					strokeNumber = gpi.SubpathCount;
					return;
				}
				int start = 0;
				while (start < count)
				{
					currentStroke = currentStroke + 1;
					// Stops the loop once more subpaths have been requested than SubpathCount.
					if (currentStroke > subpathCount)
					{
						start = count;
					}
					else
					{
						bool isClosed;
						int subpathStart;
						// The second out value is the subpath's end index, stored in start. With
						// subpaths 0-3 and 4-7 and pointNumber 5, end 3 is not above 4 but end 7
						// is, so strokeNumber is 1.
						gpi.NextSubpath(out subpathStart, out start, out isClosed);
						if (start > pointNumber - 1)
						{
							strokeNumber = currentStroke;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Advances the iterator strokeNumber + 1 times to reach the subpath; the accepted range
		/// includes SubpathCount itself.
		/// </summary>
		public static void GetPointsForStrokeNumber(GraphicsPath strokes, int strokeNumber, out int points)
		{
			lock (getPointLock)
			{
				if (strokes == null)
				{
					throw new ArgumentNullException("strokes");
				}

				using (GraphicsPathIterator iterator = new GraphicsPathIterator(strokes))
				{
					int subpathCount = iterator.SubpathCount;
					if (strokeNumber < 0 || strokeNumber > subpathCount)
					{
						throw new ArgumentOutOfRangeException("strokeNumber");
					}

					int currentStroke = -1;
					int start = 0;
					int end = 0;
					while (currentStroke != strokeNumber)
					{
						currentStroke++;
						bool isClosed;
						iterator.NextSubpath(out start, out end, out isClosed);
					}
					// End index is inclusive, so a subpath spanning points 4 to 7 gives 4 points.
					points = end - start + 1;
				}
			}
		}

		/// <summary>
		/// Returns the inclusive start and end point indices of subpath strokeNumber. NextSubpath
		/// returns 0 once subpaths run out, so a number past the last subpath keeps the last
		/// subpath's indices, and a negative number leaves both at 0.
		/// </summary>
		public static void StrokeNumberToPointNumber(GraphicsPath strokes, int strokeNumber, out int startPointNumber,
			out int endPointNumber)
		{
			lock (convertToPointLock)
			{
				if (strokes == null)
				{
					throw new ArgumentNullException("strokes");
				}

				using (GraphicsPathIterator gpi = new GraphicsPathIterator(strokes))
				{
					int subpathCount = gpi.SubpathCount;
					int currentStroke = -1;
					startPointNumber = 0;
					endPointNumber = 0;
					while (currentStroke < strokeNumber)
					{
						currentStroke++;
						bool isClosed;
						int endIndex;
						int startIndex;
						if (gpi.NextSubpath(out startIndex, out endIndex, out isClosed) != 0)
						{
							startPointNumber = startIndex;
							endPointNumber = endIndex;
						}
					}
				}
			}
		}
	}
}
