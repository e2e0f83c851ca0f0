/*
 * Raw unit values; InputUnit copies each of them, so a change here also changes InputUnit.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_INPUT_UNIT_TYPE
    {
        VO_GROUP = 16777216,
        VO_CHAR = 33554432,
        VO_WORD = 33554433,
        VO_SINGLE_LINE_TEXT = 33554434,
        VO_MULTI_LINE_TEXT = 33554435
    }
}
