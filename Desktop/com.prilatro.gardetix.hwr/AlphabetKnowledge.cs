using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Class <code>AlphabetKnowledge</code> is the base class of different types of handwriting alphabet knowledge.
    /// </summary>
    public abstract class AlphabetKnowledge : Resource, IAlphabet
    {
        /// <summary>
        /// One invoker instance is shared by every alphabet knowledge and subclass. Each call
        /// passes the target object explicitly, so the invoker holds no per-object state.
        /// </summary>
        private static readonly IAlphabetInvoker iAlphabetInvoker = new IAlphabetInvoker();

        /// <summary>
        /// Get the number of symbols in the alphabet.
        /// 
        /// <p>
        /// This method returns the number of different symbols this alphabet knownledge can recognize.
        /// </p>
        /// </summary>
        /// <returns> the number of symbols in the alphabet </returns>
        public uint SymbolCount
        {
            get { return iAlphabetInvoker.GetSymbolCount(this); }
        }

        public string GetSymbolAt(uint index)
        {
            return iAlphabetInvoker.GetSymbolAt(this, index);
        }

        public byte[] GetSymbolAt(uint index, Charset charset)
        {
            return iAlphabetInvoker.GetSymbolAt(this, index, charset);
        }
        
        /// <summary>
        /// Hides the base Clone to return the typed copy. The cast throws InvalidCastException if
        /// base.Clone yields another runtime type.
        /// </summary>
        public new AlphabetKnowledge Clone() {
            return (AlphabetKnowledge) base.Clone();
        }

        /// <summary>
        /// Internal, so callers cannot build one directly; only code in this assembly wraps an
        /// existing native reference.
        /// </summary>
        internal unsafe AlphabetKnowledge(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
