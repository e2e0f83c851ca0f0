using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Word/label iterator over lexicon or grammar.
    /// </summary>
    /// <see cref="Lexicon"/>
    public sealed class WordIterator : Iterator
    {
        /// <summary> 
        /// Gets the word in UTF-8.
        /// </summary>
        /// <returns>the word.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <see cref="Get(Charset)"/>
        public string Get()
        {
            // Returns the word already decoded as a string. Use Get(Charset) to get the raw bytes.
            return iWordIteratorInvoker.Get(this);
        }

        /// <summary>
        /// Gets the word encoded with the charset encoding.
        /// </summary>
        /// <param name="charset"> encoding of word; null means that UTF-8 is used.</param>
        /// <returns> the word in charset.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <see cref="Get()"/>
        public byte[] Get(Charset charset)
        {
            // A null charset means UTF-8. The bytes come back without decoding, so decode them
            // with the same charset.
            return iWordIteratorInvoker.Get(this, charset);
        }

        /// <summary>
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()"/>
        public new WordIterator Clone()
        {
            // The cast throws InvalidCastException if the clone has another runtime type.
            return (WordIterator)base.Clone();
        }

        // Instance instantiation
        internal unsafe WordIterator(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly IWordIteratorInvoker iWordIteratorInvoker = new IWordIteratorInvoker();
    }
}
