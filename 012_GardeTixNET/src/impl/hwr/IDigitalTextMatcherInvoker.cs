using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class IDigitalTextMatcherInvoker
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

    // Constructors
        public IDigitalTextMatcherInvoker()
        {
        }

    }
}
