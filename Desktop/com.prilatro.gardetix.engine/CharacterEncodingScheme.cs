/*
 * Names four character encoding schemes, each with a fixed numeric code from 0 to 3.
 */
namespace com.prilatro.gardetix.engine
{
    /**
     * Scheme for character encoding.
     */
    public enum CharacterEncodingScheme
    {
        CHAR8   = 0x0000,
        CHAR16  = 0x0001,
        CHAR32  = 0x0002,
        UTF_8   = 0x0003
    }
}
