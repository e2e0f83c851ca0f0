using System;

namespace com.prilatro.gardetix.engine
{
    /**
     * Interface for floating point unstructured input.
     *
     * <p>A floating point unstructured input models a single-line, single-block unstructured input. It is protocol agnostic, i.e.
     * it can be used both in handwriting and gesture recognition. It is based both on geometry and timing and it produces an interpretation of the recognized input.</p>
     *
     * <p>Coordinates are floating point based. For handwriting support, see {@link HandwritingRecognizer}.</p>
     *
     * @see UnstructuredInput
     * @see HandwritingRecognizer
     */
    public interface IFloatUnstructuredInput : IUnstructuredInput
    {
        /**
         * Sets the resolution of the coordinate system. This resolution value defines the number of pixel per postscript point.
         * By default a value of 1.0 is considered (1 unit in the coordinate system equals PostScript point = 1/72 inch). You
         * can set a different resolution to increase accuracy with 1 pixel steps, for example use 3.1875 for using unit equals 1/600 inch.
         *
         * @param resolution the optional resolution value, see above
         */
        [Obsolete ("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
        void SetCoordinateResolution (float resolution);

        /**
         * Sets a guide box to perform recognition.
         *
         * @param x the x coordinate of the up-left corner of guide box to set
         * @param y the y coordinate of the up-left corner of guide box to set
         * @param width the width of guide box, must be greater than 0
         * @param height the height of guide box, must be greater than 0
         */
        void SetGuideBox (float x, float y, float width, float height);

        /**
         * Sets a baseline (without midline).
         *
         * @param baseline the baseline to set
         */
        void SetGuideLines (float baseline);

        /**
         * Sets a baseline and a midline distance.
         *
         * @param baseline the baseline to set
         * @param toMidline the midline relative to baseline
         */
        void SetGuideLines (float baseline, float toMidline);

        /**
         * Sets a baseline, midline, ascender and descender distances.
         *
         * @param baseline the baseline to set
         * @param toMidline the midline relative to baseline
         * @param toAscender the ascender relative to baseline. It must be negative related to PostScript convention.
         * @param toDescender the descender relative to baseline
         */
        void SetGuideLines (float baseline, float toMidline, float toAscender, float toDescender);

        /**
         * Sets a baseline and gap distances for multiple lines.
         *
         * @param count the line count to set
         * @param firstBaseline the first baseline relative to the input (the input being 0)
         * @param gap the distance from the previous baseline
         */
        void SetMultipleGuideLines (uint count, float firstBaseline, float gap);

        /**
         * Sets a baseline, gap and midline distances for multiple lines.
         *
         * @param count the line count to set
         * @param firstBaseline the first baseline relative to the input (the input being 0)
         * @param gap the distance from the previous baseline
         * @param toMidline the midline relative to the baseline
         */
        void SetMultipleGuideLines (uint count, float firstBaseline, float gap, float toMidline);

        /**
         * Sets a baseline, gap, midline, ascender and descender distances.
         *
         * @param count the line count to set
         * @param firstBaseline the first baseline relative to the input (the input being 0)
         * @param gap the distance from the previous baseline
         * @param toMidline the midline relative to the baseline
         * @param toAscender the ascender relative to the baseline. It must be negative related to PostScript convention.
         * @param toDescender the descender relative to the baseline
         */
        void SetMultipleGuideLines (uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender);

        /**
         * Adds a new stroke in the floating point unstructured input.
         *
         * @param stroke the stroke to add, which cannot be null.
         *
         * @see IFloatStroke
         *
         * @throws System.ArgumentNullException if the specified stroke is null.
         * @throws System.ArgumentException if the provided {@link IFloatStroke} was not produced by this {@link Engine} instance.
         *
         * @since 4.1
         */
        void AddStroke (IFloatStroke stroke);

        /**
         * Adds a new stroke in the floating point unstructured input.
         *
         * @param getPointCount a delegate function to obtain the number of points in the stroke.
         * @param getFloatX a delegate function to obtain the x coordinate at a given point in the stroke..
         * @param getFloatY a delegate function to obtain the y coordinate at a given point in the stroke..
         *
         * @see GetPointCount
         * @see GetFloatX
         * @see GetFloatY
         *
         * @throws System.ArgumentNullException if any of the delegates is null.
         * @throws System.ArgumentOutOfRangeException if the number of points in the stroke is not strictly positive.
         *
         * @since 4.1
         */
        void AddStroke (GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY);

        /**
         * Adds a new stroke in the floating point unstructured input.
         *
         * @param x the x coordinates of the points in the stroke.
         * @param y the y coordinates of the points in the stroke.
         *
         * @throws System.ArgumentNullException if one the array is null.
         * @throws System.ArgumentOutOfRangeException if the supplied arrays contain less than 2 points.
         * @throws System.ArgumentException if the arrays have mismatching number of points.
         *
         * @since 4.1
         */
        void AddStroke (float[] x, float[] y);

        /**
         * Adds a new stroke in the floating point unstructured input.
         *
         * @param x the abscissas of the points in the stroke.
         * @param xOffset the initial index of the abscissas in the x array.
         * @param y the ordinates of the points in the stroke.
         * @param yOffset the initial index of the ordinates in the y array.
         * @param count the number of points in the stroke.
         *
         * @throws System.ArgumentNullException if one of the arrays is null.
         * @throws System.ArgumentOutOfRangeException if the the provided indexes are negative, or if the supplied count is strictly negative, or if the arrays pointers plus indexes reach outside the array bounds.
         *
         * @since 4.1
         */
        void AddStroke (float[] x, uint xOffset, float[] y, uint yOffset, uint count);

        /**
         * Adds a new stroke in the floating point unstructured input.
         *
         * @param x the abscissas of the points in the stroke.
         * @param xOffset the initial index of the abscissas in the x array.
         * @param xStride the memory length, in {@link System::Single} to next abscissa (default is 1, contiguous values).
         * @param y the ordinates of the points in the stroke.
         * @param yOffset the initial index of the ordinates in the y array.
         * @param yStride the memory length, in {@link System::Single} to next ordinate (default is 1, continuous values).
         * @param count the number of points in the stroke.
         *
         * @throws System.ArgumentNullException if one of the arrays is null.
         * @throws System.ArgumentOutOfRangeException if the the provided indexes are negative, or if the supplied count is strictly negative, or if the arrays pointers plus indexes and stride reach outside the array bounds.
         *
         * @since 4.1
         */
        void AddStroke (float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count);
    }
}
