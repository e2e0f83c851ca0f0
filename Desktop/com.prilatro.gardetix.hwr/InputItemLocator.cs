/*
 * InputItemLocator is an immutable value that names one input item by three short indexes: unit,
 * component and item. Equality compares all three fields, so two separate locators with the same
 * indexes are equal.
 */
using System;

namespace com.prilatro.gardetix.hwr
{
    public sealed class InputItemLocator
    {
        private readonly short unitIndex;
        private readonly short componentIndex;
        private readonly short itemIndex;

        public short UnitIndex
        {
            get { return unitIndex; }
        }

        public short ComponentIndex
        {
            get { return componentIndex; }
        }

        public short ItemIndex
        {
            get { return itemIndex; }
        }

        public sealed override Boolean Equals(Object obj)
        {
            if (obj == this)
            {
                return true;
            }
            InputItemLocator casted = obj as InputItemLocator;
            if (casted != null)
            {
                return unitIndex.Equals(casted.unitIndex) && componentIndex.Equals(casted.componentIndex) && itemIndex.Equals(casted.itemIndex);
            }
            return false;
        }
        
        /// <summary>
        /// Each index is cast to ushort before combining, so a negative short such as -1 becomes
        /// 65535 rather than sign-extending. The hash depends only on the stored indexes, so equal
        /// locators always give equal hashes.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return (((ushort)unitIndex) | (((ushort)unitIndex) << 16)) ^ (((ushort)componentIndex) | (((ushort)itemIndex) << 16));
        }
        
        public InputItemLocator(short unitIndex, short componentIndex, short itemIndex)
        {
            this.unitIndex = unitIndex;
            this.componentIndex = componentIndex;
            this.itemIndex = itemIndex;
        }
    }
}
