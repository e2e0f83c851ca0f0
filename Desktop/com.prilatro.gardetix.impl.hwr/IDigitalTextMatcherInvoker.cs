/*
 * Asks the native matcher whether a text matches. The text is passed as a pinned byte buffer with
 * its length and a charset reference. The string overload converts the text with Invocation.Text
 * and passes a null charset.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IDigitalTextMatcherInvoker
    {
        // Methods
        private const int MATCHES = 0;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct MatchesParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }

        // Public
        private const int IFACE = 358;

        public bool Matches(EngineObject target, string str)
        {
            return Matches(target, null, Invocation.Text(str));
        }

        public bool Matches(EngineObject target, Charset charset, byte[] text)
        {
            // Pinning keeps the array from moving while its address sits in str, so the call must
            // stay inside this block. A null or empty array gives a null pointer, and a null one
            // then throws at text.Length.
            fixed (byte* bytes = text)
            {
                voString str = new voString { bytes = bytes, byteCount = text.Length };
                MatchesParameters p = new MatchesParameters { charset = Invocation.Ref(charset), str = &str };
                return Invocation.Bool(target, IFACE, MATCHES, &p, sizeof(MatchesParameters));
            }
        }


    // Constructors
        public IDigitalTextMatcherInvoker()
        {
        }

    }
}
