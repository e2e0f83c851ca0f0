using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// A recognized segment.
    /// <para> The recognition results are organized as follows: <br/>
    ///     <![CDATA[
    ///     RecognitionResult          [1,1] 
    ///     `- SegmentIterator         [1,n]
    ///        `- CandidateIterator    [1,q]
    ///           `- SegmentLayer      [0,n]
    ///              `- SegmentIterator[0,n] 
    ///              |  `- SegmentLayer
    ///              |     `- ...
    ///              `- CandidateLayer [0,m]
    ///                 `- SegmentIterator [0,n]
    ///                 |  `- SegmentLayer
    ///                 |     `- ...
    ///                 `- CandidateIterator [0,q]
    ///                    `- ...
    ///     ]]></para>
    /// </summary>
    /// <see cref="RecognitionResult"/>
    /// <see cref="CandidateIterator"/>
    public sealed class SegmentIterator : Iterator
    {
        /// <summary>
        /// Gets the covered range of input items.
        /// </summary>
        public InputRange InputRange
        {
            get
            {
                // Each read calls into the native iterator and builds a new InputRange. Store it
                // in a local variable when it is needed more than once.
                voInputRangeElement[] inputRange = iSegmentIteratorInvoker.GetInputRange(this);
                int n = inputRange.Length;
                InputRangeElement[] elements = new InputRangeElement[n];
                // The result has one managed element per native element, in the same order. An
                // empty native array gives an InputRange with no elements.
                for (int i = 0; i < elements.Length; ++i)
                {
                    // The unit, component and item indexes are copied field by field, for both the
                    // first and last ends.
                    InputItemLocator first = new InputItemLocator(inputRange[i].first.unitIndex, inputRange[i].first.componentIndex, inputRange[i].first.itemIndex);
                    InputItemLocator last = new InputItemLocator(inputRange[i].last.unitIndex, inputRange[i].last.componentIndex, inputRange[i].last.itemIndex);
                    elements[i] = new InputRangeElement(first, last);
                }
                return new InputRange(elements);
            }
        }

        /// <summary>
        /// Gets the selected candidate index.
        /// </summary>
        public uint SelectedCandidateIndex
        {
            get
            {
                return iSegmentIteratorInvoker.GetSelectedCandidateIndex(this);
            }
        }

        /// <summary>
        /// Gets the resemblance score.
        /// </summary>
        public float ResemblanceScore
        {
            get
            {
                return iSegmentIteratorInvoker.GetResemblanceScore(this);
            }
        }

        /// <summary>
        /// Gets the candidates.
        /// </summary>
        public CandidateIterator Candidates
        {
            get
            {
                return iSegmentIteratorInvoker.GetCandidates(this);
            }
        }

        /// <summary>
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()"/>
        public new SegmentIterator Clone()
        {
            // base.Clone returns the base type. The cast gives callers the derived type and throws
            // InvalidCastException if the clone has another runtime type.
            return (SegmentIterator)base.Clone();
        }

        // Instance instantiation
        internal unsafe SegmentIterator(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly ISegmentIteratorInvoker iSegmentIteratorInvoker = new ISegmentIteratorInvoker();
    }
}
