/*
 * Structured input with int coordinates: guide geometry is set through the SetGuideBox,
 * SetGuideLines and SetMultipleGuideLines overloads. Strokes can come from a stroke object, three
 * callbacks, two parallel arrays, or arrays read from offsets, with strides in the last form, for
 * a given count.
 */
namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IIntStructuredInput : IStructuredInput, IInput, IEngineObject, IDisposable
    {
        /// <summary>
        /// Any call to this member compiles with a warning from the Obsolete attribute.
        /// </summary>
        [Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
        void SetCoordinateResolution(int resolution);

        void SetGuideBox(int x, int y, int width, int height);

        void SetGuideLines(int baseline);

        void SetGuideLines(int baseline, int toMidline);

        void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender);

        void SetMultipleGuideLines(uint count, int firstBaseline, int gap);

        void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline);

        void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender);

        void AddStroke(IIntStroke stroke);

        void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY);

        void AddStroke(int[] x, int[] y);

        void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count);

        void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count);

        /// <summary>
        /// These overloads repeat the five stroke sources above with an extra strokeOrder argument.
        /// Offsets, strides and counts are uint, so none of them can be negative.
        /// </summary>
        void AddStroke(IIntStroke stroke, int strokeOrder);

        void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY, int strokeOrder);

        void AddStroke(int[] x, int[] y, int strokeOrder);

        void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count, int strokeOrder);

        void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count, int strokeOrder);
    }
}
