using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ILexiconInvoker
    {
        // Methods
        private const int ADD_WORD = 0;
        private const int GET_WORDS = 1;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct AddWordParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetWordsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public ILexiconInvoker()
        {
        }

    }
}
