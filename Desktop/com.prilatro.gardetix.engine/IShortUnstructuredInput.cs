/*
 * Unstructured input with short coordinates; it matches the structured short form except that no
 * overload takes a strokeOrder.
 */
namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IShortUnstructuredInput : IUnstructuredInput, IInput, IEngineObject, IDisposable
    {
        /// <summary>
        /// Any call compiles with a warning from the Obsolete attribute.
        /// </summary>
        [Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
        void SetCoordinateResolution(short resolution);

        void SetGuideBox(short x, short y, short width, short height);

        void SetGuideLines(short baseline);

        void SetGuideLines(short baseline, short toMidline);

        void SetGuideLines(short baseline, short toMidline, short toAscender, short toDescender);

        void SetMultipleGuideLines(uint count, short firstBaseline, short gap);

        void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline);

        void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline, short toAscender, short toDescender);

        /// <summary>
        /// Strokes come from three callbacks, an IShortStroke, two short arrays, or arrays read
        /// from offsets, with strides in the last form. Offsets, strides and count are all uint.
        /// </summary>
        void AddStroke(GetPointCount getPointCount, GetShortX getShortX, GetShortY getShortY);

        void AddStroke(IShortStroke stroke);

        void AddStroke(short[] x, short[] y);

        void AddStroke(short[] x, uint xOffset, short[] y, uint yOffset, uint count);

        void AddStroke(short[] x, uint xOffset, uint xStride, short[] y, uint yOffset, uint yStride, uint count);

    }
}
