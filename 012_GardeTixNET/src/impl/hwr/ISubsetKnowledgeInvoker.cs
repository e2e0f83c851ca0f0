using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ISubsetKnowledgeInvoker
    {
        // Methods
        private const int DISABLE_ALL_CHARACTERS = 0;
        private const int ENABLE_ALL_CHARACTERS = 1;
        private const int DISABLE_CHARACTERS = 2;
        private const int ENABLE_CHARACTERS = 3;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct EnableDisableAllCharactersParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct EnableDisableCharactersParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }

        // Public

    // Constructors
        public ISubsetKnowledgeInvoker()
        {
        }

    }
}
