using System;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Class <code>InputRangeElement</code> represents an <code>InputRange</code> element.
    /// </summary>
    public sealed class InputRangeElement
    {
        /// <summary>
        /// Neither end is null-checked. A null first or last makes Equals and GetHashCode throw
        /// NullReferenceException.
        /// </summary>
        private readonly InputItemLocator first;
        private readonly InputItemLocator last;

        /// <summary>
        /// Gets the element's first input item.
        /// </summary>
        public InputItemLocator First
        {
            get { return first; }
        }

        /// <summary>
        /// Gets the element's last input item.
        /// </summary>
        public InputItemLocator Last
        {
            get { return last; }
        }

        public sealed override Boolean Equals(System.Object obj)
        {
            if (obj == this)
            {
                return true;
            }
            InputRangeElement casted = obj as InputRangeElement;
            // Equal only when both ends match by InputItemLocator.Equals. A null or foreign
            // argument yields false.
            return (casted != null) && (first.Equals(casted.first) && last.Equals(casted.last));
        }

        /// <summary>
        /// Returns an hashcode for this object.
        /// </summary>
        /// <returns>The hashcode</returns>
        public sealed override int GetHashCode()
        {
            // Swapping first and last gives the same hash, while Equals still tells the two
            // elements apart.
            return first.GetHashCode() ^ last.GetHashCode();
        }

        /// <summary>
        /// The ends are neither validated nor ordered, so first may lie after last.
        /// </summary>
        public InputRangeElement(InputItemLocator first, InputItemLocator last)
        {
            this.first = first;
            this.last = last;
        }
    }
}
