using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Alphabet operations.
    /// </summary>
    public interface IAlphabet : IEngineObject
    {
        /// <summary>
        /// Gets the total number of symbols.
        /// </summary>
        uint SymbolCount
        {
            // Valid indexes for GetSymbolAt run from 0 to SymbolCount - 1. When the count is 0, no
            // index is valid.
            get;
        }

        /// <summary>
        /// Gets the UTF-8 string corresponding to the symbol at the specified index.
        /// </summary>
        /// <param name="index">the index of requested symbol. </param>
        /// <returns>the symbol as a UTF-8 String.</returns>
        /// <exception cref="IndexOutOfBoundsException"> if index &lt; 0 or index >= SymbolCount.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <see cref="GetSymbolAt(uint, Charset)"/>
        string GetSymbolAt(uint index);

        /// <summary>
        /// Gets the string corresponding to the encoded symbol at the specified index.
        /// </summary>
        /// <param name="index">the index of requested symbol.</param>
        /// <param name="charset"> encoding of the string; null means UTF-8.</param>
        /// <returns> the symbol as an encoded sequence of bytes; decode with charset to get the corresponding string.</returns>
        /// <see cref="GetSymbolAt(uint)"/>
        byte[] GetSymbolAt(uint index, Charset charset);
    }
}
