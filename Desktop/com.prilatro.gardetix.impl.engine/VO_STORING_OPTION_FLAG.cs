/*
 * Bit flags 1, 2 and 4; StoringOptions exposes only the first two.
 */
namespace com.prilatro.gardetix.impl.engine
{
    using System;

    [Flags]
    public enum VO_STORING_OPTION_FLAG
    {
        VO_BIG_ENDIAN = 1,
        VO_LITTLE_ENDIAN = 2,
        VO_RAW = 4,
    }
}
