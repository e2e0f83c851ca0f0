/*
 * LexicalUnit is a vocabulary built from named regular expressions, one main regular expression
 * and imported vocabularies, and it can then be compiled. Create checks the engine and asks the
 * native library for the object. The define and import methods, each offered in a string form and
 * a charset-plus-bytes form, go through one static invoker; Compile and the Compiled flag go
 * through another. Overloads without a frequency pass 0f.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class LexicalUnit : Vocabulary, ICompilable
    {
        private static readonly ICompilableInvoker iCompilableInvoker = new ICompilableInvoker();
        private static readonly ILexicalUnitInvoker iLexicalUnitInvoker = new ILexicalUnitInvoker();

        /// Create a new LexialUnit
        /// 
        /// @param parent the parent engine
        /// @return a new instance of LexialUnit
        /// @see Engine
        public static unsafe LexicalUnit Create(Engine engine)
        {
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }

            return new LexicalUnit(engine, Library.CreateObject(engine.NativeReference, 314));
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
            // The disposal check comes first. After it, this method always throws
            // InvalidOperationException, so callers of either overload must not expect a
            // LexicalUnit to be reversed out of compiled form.
            CheckDisposed();
            throw new System.InvalidOperationException("cannot decompile a LexicalUnit resource");

        }

        public void DefineRegex(string name, string regex, float frequency)
        {
            iLexicalUnitInvoker.DefineRegex(this, name, regex, frequency);
        }

        /// <summary>
        /// Sets the frequency to 0f and forwards to the three-argument overload with name and regex
        /// unchanged.
        /// </summary>
        public void DefineRegex(string name, string regex)
        {
            DefineRegex(name, regex, 0f);
        }

        public void DefineRegex(Charset charset, byte[] name, byte[] regex, float frequency)
        {
            iLexicalUnitInvoker.DefineRegex(this, charset, name, regex, frequency);
        }

        public void DefineRegex(Charset charset, byte[] name, byte[] regex)
        {
            DefineRegex(charset, name, regex, 0f);
        }

        /// <summary>
        /// Unlike DefineRegex, the main regex takes no name.
        /// </summary>
        public void DefineMainRegex(string regex, float frequency)
        {
            iLexicalUnitInvoker.DefineMainRegex(this, regex, frequency);
        }

        public void DefineMainRegex(string regex)
        {
            DefineMainRegex(regex, 0f);
        }

        public void DefineMainRegex(Charset charset, byte[] regex, float frequency)
        {
            iLexicalUnitInvoker.DefineMainRegex(this, charset, regex, frequency);
        }

        public void DefineMainRegex(Charset charset, byte[] regex)
        {
            DefineMainRegex(charset, regex, 0f);
        }

        /// <summary>
        /// Imports an existing Vocabulary under the given name with a frequency; the shorter
        /// overloads pass 0f.
        /// </summary>
        public void ImportVocabulary(string name, Vocabulary vocabulary, float frequency)
        {
            iLexicalUnitInvoker.ImportVocabulary(this, name, vocabulary, frequency);
        }

        public void ImportVocabulary(string name, Vocabulary vocabulary)
        {
            ImportVocabulary(name, vocabulary, 0f);
        }

        public void ImportVocabulary(Charset charset, byte[] name, Vocabulary vocabulary, float frequency)
        {
            iLexicalUnitInvoker.ImportVocabulary(this, charset, name, vocabulary, frequency);
        }

        public void ImportVocabulary(Charset charset, byte[] name, Vocabulary vocabulary)
        {
            ImportVocabulary(charset, name, vocabulary, 0f);
        }

        public new LexicalUnit Clone() {
            return (LexicalUnit) base.Clone();
        }

        internal unsafe LexicalUnit(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
