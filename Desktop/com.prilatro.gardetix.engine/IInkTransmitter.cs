using System;

namespace com.prilatro.gardetix.engine
{
    /**
     * An IInkTransmitter is similar to an {@link IInput}: it consists of a set of strokes of points. It also
     * offers an interface to retrieve some information about the recorded strokes.
     *
     * An IInkTransmitter is intended to be a rather lightweight recorder. No advanced recognition is performed
     * to adjust the recognition parameters of the corresponding IInput.
     *
     * You can retrieve stroke and point counts. Stroke points consist of abscissas (x values) and ordinates (y values)
     * of different data types (e.g float). For each combination of data type and ordinate type, an appropriate method
     * allows to retrieved spliced values (float and y values in the example below):
     *
     * <blockquote><pre>{@code
     *
     * // strokeIndex should be in [0, inkTransmitter.GetStrokeCount() - 1]
     * float[] strokeXValues = inkTransmitter.GetXValuesAsFloat(strokeIndex,
     *                                                          0, // default value offset
     *                                                          inkTransmitter.GetPointCount(strokeIndex));
     * float[] strokeYValues = inkTransmitter.GetYValuesAsFloat(strokeIndex,
     *                                                          0, // default value offset
     *                                                          inkTransmitter.GetPointCount(strokeIndex));
     *
     * // now strokeXValues contains all float x points of stroke inkTransmitter.strokes[strokeIndex]
     * // and strokeYValues contains all its float y points
     *
     * }</pre></blockquote>
     */
    public interface IInkTransmitter : IEngineObject, IDisposable
    {
        /**
         * Passes the strokes that make up this IInkTransmitter to an {@link IInput}.
         *
         * @param receiver the IInput in which strokes are to be added.
         * @since 4.1
         */
        void Emit (IInput receiver);

        /**
         * Returns the number of strokes in this IInkTransmitter
         *
         * @return a positive value
         * @since 4.2
         */
        int GetStrokeCount ();

        /**
         * Returns the number of points in the given stroke of this IInkTransmitter
         *
         * @return a positive value
         * @since 4.2
         */
        int GetPointCount (int strokeIndex);

        /// <summary>
        /// Returns valueCount x values of stroke strokeIndex, starting at point valueOffset.
        /// strokeIndex must lie in 0 to GetStrokeCount() - 1. Pass 0 and GetPointCount(strokeIndex)
        /// to get the whole stroke.
        /// </summary>
        float[] GetXValuesAsFloat (int strokeIndex, int valueOffset, int valueCount);

        /// <summary>
        /// Follows the same index rules as GetXValuesAsFloat; calling both with equal arguments
        /// gives x and y arrays whose entries pair up point by point.
        /// </summary>
        float[] GetYValuesAsFloat (int strokeIndex, int valueOffset, int valueCount);
    }
}
