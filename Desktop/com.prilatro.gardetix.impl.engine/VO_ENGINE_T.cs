/*
 * Type identifiers: the first three step by four from 0, and the input-related ones run from 100
 * to 110.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_ENGINE_T
    {
        VO_Engine = 0,
        VO_EngineObject = 4,
        VO_Iterator = 8,
        VO_CodedCharacterSet = 100,
        VO_Charset = 101,
        VO_Input = 102,
        /// <summary>
        /// Unstructured kinds take 103 to 106 and structured kinds 107 to 110, in the order base,
        /// float, long, short.
        /// </summary>
        VO_UnstructuredInput = 103,
        VO_FloatUnstructuredInput = 104,
        VO_LongUnstructuredInput = 105,
        VO_ShortUnstructuredInput = 106,
        VO_StructuredInput = 107,
        VO_FloatStructuredInput = 108,
        VO_LongStructuredInput = 109,
        VO_ShortStructuredInput = 110
    }
}
