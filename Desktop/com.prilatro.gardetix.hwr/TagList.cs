using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Tagging result.
    /// </summary>
    /// <see cref="DigitalInkTagger" />
    public sealed class TagList : EngineObject
    {
        /// <summary>
        /// Gets this list iterator.
        /// </summary>
        public TagIterator Iterator
        {
            get
            {
                // Each read makes a native call. Inside a loop, fetch the iterator once and
                // advance that instance.
                return iTagListInvoker.GetIterator(this);
            }
        }
        /// <summary>
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new TagList Clone()
        {
            // The cast throws InvalidCastException if the clone has another runtime type.
            return (TagList)base.Clone();
        }

        // Instance instantiation
        internal unsafe TagList(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly ITagListInvoker iTagListInvoker = new ITagListInvoker();
    }
}
