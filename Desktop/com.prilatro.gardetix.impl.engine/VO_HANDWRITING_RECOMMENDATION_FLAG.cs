/*
 * A flags enum: VO_NONE is 0, and the other two flags combine to 3.
 */
namespace com.prilatro.gardetix.impl.engine
{
    using System;

    [Flags]
    public enum VO_HANDWRITING_RECOMMENDATION_FLAG
    {
        VO_NONE = 0,
        VO_SEPARATE_LETTERS = 1,
        VO_WRITE_IN_CAPITALS = 2
    }
}
