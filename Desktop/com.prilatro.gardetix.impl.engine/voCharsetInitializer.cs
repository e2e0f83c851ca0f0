/*
 * A struct with a raw pointer field; reading ccs needs an unsafe context.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public struct voCharsetInitializer
    {
        public unsafe void* ccs;
        public int ces;
        public int defaultChar;
    }
}
