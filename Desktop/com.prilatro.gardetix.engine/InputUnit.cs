/*
 * Public input-unit kinds, each equal to its VO_INPUT_UNIT_TYPE value.
 */
namespace com.prilatro.gardetix.engine
{
    using com.prilatro.gardetix.impl.engine;

    public enum InputUnit 
    {
      GROUP = VO_INPUT_UNIT_TYPE.VO_GROUP,
      /// <summary>
      /// CHAR through MULTI_LINE_TEXT are consecutive values starting at 33554432, while GROUP is
      /// 16777216.
      /// </summary>
      CHAR = VO_INPUT_UNIT_TYPE.VO_CHAR,
      WORD = VO_INPUT_UNIT_TYPE.VO_WORD,
      SINGLE_LINE_TEXT = VO_INPUT_UNIT_TYPE.VO_SINGLE_LINE_TEXT,
      MULTI_LINE_TEXT = VO_INPUT_UNIT_TYPE.VO_MULTI_LINE_TEXT
  }
}
