/*
 * Reads the current word of a native word iterator, either as bytes in a given charset or as a
 * string through the null-charset overload and Invocation.Text. The class derives from
 * IIteratorInvoker and uses method index 2.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IWordIteratorInvoker : IIteratorInvoker
    {
        // Methods
        private const int GET = 2;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }

        // Public
        private const int IFACE = 353;

        public string Get(EngineObject target)
        {
            return Invocation.Text(Get(target, null));
        }

        public byte[] Get(EngineObject target, Charset charset)
        {
            voString str = new voString();
            GetParameters p = new GetParameters { charset = Invocation.Ref(charset), str = &str };
            // The local voString's address goes both into the struct and to Invocation.Bytes, so
            // the bytes come from that one stack slot.
            return Invocation.Bytes(target, IFACE, GET, &p, sizeof(GetParameters), &str);
        }


    // Constructors
        public IWordIteratorInvoker()
        {
        }

    }
}
