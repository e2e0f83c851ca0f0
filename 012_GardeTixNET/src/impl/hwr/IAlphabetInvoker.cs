using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class IAlphabetInvoker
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
            internal unsafe voString* str;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetSymbolCountParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public IAlphabetInvoker()
        {
        }

    }
}
