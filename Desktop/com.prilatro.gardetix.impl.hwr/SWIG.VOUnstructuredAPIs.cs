/*
 * Value structs that locate input items by unit, component and item index, and group located spans
 * into ranges.
 */
namespace com.prilatro.gardetix.impl.hwr
{
    public struct voInputItemLocator {
        public short unitIndex;
        public short componentIndex;
        public short itemIndex;
    }
    
    public struct voInputRange {
        /// <summary>
        /// Points to count consecutive elements; reading it requires an unsafe context.
        /// </summary>
        public unsafe voInputRangeElement* elements;
        public uint count;
    }
    
    public struct voInputRangeElement {
        public voInputItemLocator first;
        public voInputItemLocator last;
    }
    public struct voLexiconInitializer {
        public byte enableWordRetrieval;
    }
}
