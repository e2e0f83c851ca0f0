/*
 * Lexicon is a compilable vocabulary of words, which can be added as strings or as charset-encoded
 * bytes and read back through a word iterator. The class is partial, and its one-argument Create
 * forwards to a two-argument overload with false. Unlike the other classes here, its two invokers
 * are instance fields, so each Lexicon makes its own.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed partial class Lexicon : Vocabulary, ICompilable
    {
        private readonly ILexiconInvoker iLexiconInvoker = new ILexiconInvoker();
        private readonly ICompilableInvoker iCompilableInvoker = new ICompilableInvoker();

        /// Create a new insensitive casing lexicon
        /// 
        /// @param parent the parent engine
        /// @return a new instance of Lexicon
        /// @see Engine
        public static Lexicon Create(Engine engine) {
            return Create(engine, false);
        }

        public bool Compiled
        {
            get { return iCompilableInvoker.IsCompiled(this); }
        }

        public void Compile()
        {
            Compile(null);
        }

        public void Compile(Progress progress)
        {
            iCompilableInvoker.Compile(this, progress);
        }

        public void Decompile()
        {
            Decompile(null);
        }

        public void Decompile(Progress progress)
        {
            // Unlike LexicalUnit, the reverse of Compile is forwarded to the invoker here rather
            // than refused.
            iCompilableInvoker.Decompile(this, progress);
        }
        
        public void AddWord(string word)
        {
            iLexiconInvoker.AddWord(this, word);
        }

        public void AddWord(Charset charset, byte[] word)
        {
            iLexiconInvoker.AddWord(this, charset, word);
        }

        public WordIterator Words
        {
            get { return iLexiconInvoker.GetWords(this); }
        }

        public new Lexicon Clone() {
            return (Lexicon) base.Clone();
        }

        internal unsafe Lexicon(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
