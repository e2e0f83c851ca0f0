/*
 * A flags enum: DEFAULT sets no bit, and BIG_ENDIAN (1) and LITTLE_ENDIAN (2) can be OR-ed
 * together to give 3.
 */
namespace com.prilatro.gardetix.engine
{
    using com.prilatro.gardetix.impl.engine;
    using System;


    [Flags]
    public enum StoringOptions
    {
        DEFAULT = 0,
        BIG_ENDIAN = VO_STORING_OPTION_FLAG.VO_BIG_ENDIAN,
        LITTLE_ENDIAN = VO_STORING_OPTION_FLAG.VO_LITTLE_ENDIAN

    }
}
