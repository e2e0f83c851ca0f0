/*
 * OutOfLexicon is a vocabulary with no members of its own beyond its constructor and a Clone typed
 * to OutOfLexicon.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class OutOfLexicon : Vocabulary
    {
        public new OutOfLexicon Clone() {
            return (OutOfLexicon) base.Clone();
        }

        internal unsafe OutOfLexicon(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
