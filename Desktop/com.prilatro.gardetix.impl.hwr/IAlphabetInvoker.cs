/*
 * Turns the two alphabet queries into native calls. Each public method fills a sequential
 * parameter struct on the stack and passes its address and size, with IFACE and a method index, to
 * Invocation. The string overload of GetSymbolAt calls the byte overload with a null charset and
 * converts the returned bytes with Invocation.Text.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IAlphabetInvoker
    {
        // Methods
        private const int GET_SYMBOL_COUNT = 0;
        private const int GET_SYMBOL_AT = 1;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetSymbolAtParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal uint index;
            internal unsafe void* charset;
            /// <summary>
            /// str points at a voString on the caller's stack frame, so it is valid only while that
            /// Invocation call runs.
            /// </summary>
            internal unsafe voString* str;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetSymbolCountParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 400;

        public uint GetSymbolCount(EngineObject target)
        {
            GetSymbolCountParameters p = new GetSymbolCountParameters();
            // The int result is cast to uint unchecked, so -1 would read as 4294967295.
            return (uint)Invocation.Int(target, IFACE, GET_SYMBOL_COUNT, &p, sizeof(GetSymbolCountParameters));
        }

        public string GetSymbolAt(EngineObject target, uint index)
        {
            return Invocation.Text(GetSymbolAt(target, index, null));
        }

        public byte[] GetSymbolAt(EngineObject target, uint index, Charset charset)
        {
            voString str = new voString();
            GetSymbolAtParameters p = new GetSymbolAtParameters { charset = Invocation.Ref(charset), str = &str, index = index };
            return Invocation.Bytes(target, IFACE, GET_SYMBOL_AT, &p, sizeof(GetSymbolAtParameters), &str);
        }


    // Constructors
        public IAlphabetInvoker()
        {
        }

    }
}
