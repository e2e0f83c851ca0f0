/*
 * Interface identifiers, consecutive from 150 to 165; the names mirror interfaces such as
 * IInputConsumer and IRunnable.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_ENGINE_I
    {
        VO_IIterator = 150,
        VO_ICharset = 151,
        VO_IAttachTarget = 152,
        VO_ICompilable = 153,
        VO_IInput = 154,
        VO_IUnstructuredInput = 155,
        /// <summary>
        /// Float, long and short variants follow each base input id, for unstructured inputs (155
        /// to 158) and structured inputs (159 to 162).
        /// </summary>
        VO_IFloatUnstructuredInput = 156,
        VO_ILongUnstructuredInput = 157,
        VO_IShortUnstructuredInput = 158,
        VO_IStructuredInput = 159,
        VO_IFloatStructuredInput = 160,
        VO_ILongStructuredInput = 161,
        VO_IShortStructuredInput = 162,
        VO_IInputConsumer = 163,
        VO_IRunnable = 164,
        VO_IInkTransmitter = 165
    }
}
