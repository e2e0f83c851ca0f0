/*
 * A byte pointer plus byteCount; copying the struct copies only the pointer, not the bytes it
 * points to.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public struct voString
    {
        public unsafe byte* bytes;
        public int byteCount;
    }
}
