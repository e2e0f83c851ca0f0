using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class IWordIteratorInvoker : IIteratorInvoker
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

    // Constructors
        public IWordIteratorInvoker()
        {
        }

    }
}
