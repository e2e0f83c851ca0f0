/*
 * Flag values that advise the user how to write; the combined member equals SEPARATE_LETTERS |
 * WRITE_IN_CAPITALS (0x1 | 0x2 = 0x3), so it carries both flags.
 */
using System;

namespace com.prilatro.gardetix.engine
{
    /**
     * Handwriting recommendations on how the user should write.
     */
    [Flags]
    public enum HandwritingRecommendations
    {
        NONE                                            = 0x0000,
        SEPARATE_LETTERS                                = 0x0001,
        WRITE_IN_CAPITALS                               = 0x0002,
        SEPARATE_LETTERS_AND_WRITE_IN_CAPITALS          = 0x0003
    }
}
