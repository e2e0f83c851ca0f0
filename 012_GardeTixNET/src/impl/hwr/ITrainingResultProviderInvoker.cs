using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ITrainingResultProviderInvoker
    {
        // Methods
        private const int GET_RESULT = 0;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetResultParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public ITrainingResultProviderInvoker()
        {
        }

    }
}
