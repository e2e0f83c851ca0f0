/*
 * The implicit values run from 0 to 3 in declaration order, so reordering the members changes
 * them.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_CHARACTER_ENCODING_SCHEME
    {
        VO_CES_CHAR8,
        VO_CES_CHAR16,
        VO_CES_CHAR32,
        VO_CES_UTF_8
    }
}
