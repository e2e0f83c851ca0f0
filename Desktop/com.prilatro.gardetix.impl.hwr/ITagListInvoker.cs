/*
 * Obtains the TagIterator of a native tag list with a single call whose parameter struct holds
 * only the engine and target slots.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ITagListInvoker
    {
        // Methods
        private const int GET_ITERATOR = 0;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 404;

        public TagIterator GetIterator(EngineObject target)
        {
            GetParameters p = new GetParameters();
            // The returned object is cast to TagIterator, so an engine object of another type
            // would throw InvalidCastException.
            return (TagIterator)Invocation.Object(target, IFACE, GET_ITERATOR, &p, sizeof(GetParameters));
        }


    // Constructors
        public ITagListInvoker()
        {
        }

    }
}
