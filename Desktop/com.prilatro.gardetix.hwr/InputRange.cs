/*
 * InputRange is an immutable list of InputRangeElement values, each spanning a first and a last
 * input item. The constructor and the Elements getter both copy the array, so neither the caller's
 * array nor one handed out can change the stored elements. Equality, hashing and ToString all walk
 * the elements in order.
 */
using System;
using System.Text;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Class <code>InputRange</code> represents a range of input items made of <code>InputRangeElement</code>s.
    /// </summary>
    public sealed class InputRange 
    {
        /// <summary>
        /// Set once by the constructor from a copy and never handed out directly.
        /// </summary>
        private readonly InputRangeElement[] elements;

        /// <summary>
        /// Gets a copy of the array describing the input range.
        /// </summary>
        public InputRangeElement[] Elements
        {
            get
            {
                // A fresh array is returned on every call, so writing into it leaves this range
                // unchanged.
                int length = elements.Length;
                InputRangeElement[] array = new InputRangeElement[length];
                Array.Copy(elements, 0, array, 0, length);
                return array;
            }
        }

        /// <summary>
        /// Gets the number of elements in the input range.
        /// </summary>
        public uint Count
        {
            get { return (uint) elements.Length; }
        }

        public sealed override Boolean Equals(System.Object obj)
        {
            if (obj == this)
            {
                return true;
            }
            InputRange casted = obj as InputRange;
            if (casted != null)
            {
                // Ranges of different length differ at once. Otherwise elements are compared pair
                // by pair in order, so the same elements in another order are not equal.
                if (elements.Length != casted.elements.Length)
                {
                    return false;
                }
                for (int index = 0; index < elements.Length; ++index)
                {
                    if (!elements[index].Equals(casted.elements[index]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns this object's hash code.
        /// </summary>
        /// <returns>The hash code</returns>
        public sealed override int GetHashCode()
        {
            // XOR of element hashes ignores order, which still keeps equal ranges at equal hashes.
            // An empty range hashes to 0, and two identical elements cancel: hashes h and h give
            // 0.
            int code = 0;
            for (int index = 0; index < elements.Length; ++index)
            {
                code ^= elements[index].GetHashCode();
            }
            return code;
        }

        /// <summary>
        /// Returns this object's String representation.
        /// </summary>
        /// <returns>The String representation</returns>
        public override String ToString()
        {
            // Each element prints as unit:component:item of its first locator, a dash, then the
            // same for its last locator, with commas between elements. For example, first (0,1,2)
            // and last (0,1,5) print as 0:1:2-0:1:5.
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < elements.Length; ++index)
            {
                if (index > 0)
                {
                    builder.Append(',');
                }
                builder.Append(elements[index].First.UnitIndex);
                builder.Append(':');
                builder.Append(elements[index].First.ComponentIndex);
                builder.Append(':');
                builder.Append(elements[index].First.ItemIndex);
                builder.Append('-');
                builder.Append(elements[index].Last.UnitIndex);
                builder.Append(':');
                builder.Append(elements[index].Last.ComponentIndex);
                builder.Append(':');
                builder.Append(elements[index].Last.ItemIndex);
            }
            return builder.ToString();
        }

        public InputRange(InputRangeElement[] elements)
        {
            // A null array throws ArgumentNullException; an empty array is accepted and gives
            // Count 0.
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }
            int length = elements.Length;
            this.elements = new InputRangeElement[length];
            Array.Copy(elements, 0, this.elements, 0, length);
        }
    }
}
