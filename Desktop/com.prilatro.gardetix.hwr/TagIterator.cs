/*
 * Wraps one tagged element of a tagging result as a managed object. Each property makes a native
 * call through a single static ITagIteratorInvoker that every instance shares. Type and Score
 * return the invoker's values directly. InputRange rebuilds the native range elements into new
 * InputRangeElement objects on every read, so repeated reads give distinct objects.
 */
using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Iterator over tagged digital ink elements.
    /// </summary>
    /// <see cref="DigitalInkTagger" />
    public sealed class TagIterator : Iterator
    {
        /// <summary>
        /// Gets the tag type.
        /// </summary>
        public TagType Type
        {
            get
            {
                return iTagIteratorInvoker.GetType(this);
            }
        }
        /// <summary>
        /// Gets the covered range of input items.
        /// </summary>
        public InputRange InputRange
        {
            get
            {
                voInputRangeElement[] inputRange = iTagIteratorInvoker.GetInputRange(this);
                int n = inputRange.Length;
                InputRangeElement[] elements = new InputRangeElement[n];
                // The loop bound is elements.Length, which equals n, so an empty native range
                // yields an InputRange with no elements.
                for (int i = 0; i < elements.Length; ++i)
                {
                    // Unit, component and item indexes are copied field by field for both ends;
                    // for example, a native first of (0, 1, 4) becomes InputItemLocator(0, 1, 4).
                    InputItemLocator first = new InputItemLocator(inputRange[i].first.unitIndex, inputRange[i].first.componentIndex, inputRange[i].first.itemIndex);
                    InputItemLocator last = new InputItemLocator(inputRange[i].last.unitIndex, inputRange[i].last.componentIndex, inputRange[i].last.itemIndex);
                    elements[i] = new InputRangeElement(first, last);
                }
                return new InputRange(elements);
            }
        }
        /// <summary>
        /// Gets the score.
        /// </summary>
        /// <see cref="TagList.Iterator.Score" />
        public float Score
        {
            get
            {
                return iTagIteratorInvoker.GetScore(this);
            }
        }
        /// <summary>
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new TagIterator Clone()
        {
            // base.Clone returns the cloned engine object, which is cast back to TagIterator.
            return (TagIterator)base.Clone();
        }

        // Instance instantiation
        internal unsafe TagIterator(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly ITagIteratorInvoker iTagIteratorInvoker = new ITagIteratorInvoker();
    }
}
