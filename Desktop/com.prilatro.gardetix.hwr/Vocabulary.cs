/*
 * Vocabulary is the abstract linguistic knowledge base of Lexicon, LexicalUnit and OutOfLexicon.
 * Each of its Reset methods passes one property code for this object to Library.SetProperty with a
 * null value, returning that property to its default.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    public abstract class Vocabulary : LinguisticKnowledge
    {
        public unsafe void ResetFrequencyScale()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 20512768, null, 4);
        }
        
        public unsafe void ResetReservedRecognitionPaths()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 20512769, null, 4);
        }

        public unsafe void ResetRecognitionPathLimit()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 20512771, null, 4);
        }

        public unsafe void ResetDisableCasingRules()
        {
            // Unlike the three resets above, this one passes 1 rather than 4 as the last argument.
            Library.SetProperty(Engine.NativeReference, NativeReference, 20512770, null, 1);
        }
    
        public new Vocabulary Clone() {
            return (Vocabulary) base.Clone();
        }

        internal unsafe Vocabulary(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
