/*
 * HandPrintedAlphabetKnowledge adds nothing to AlphabetKnowledge except a constructor that passes
 * engine and reference on, and a typed Clone.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    public sealed class HandPrintedAlphabetKnowledge : AlphabetKnowledge
    {
        public new HandPrintedAlphabetKnowledge Clone() {
            return (HandPrintedAlphabetKnowledge) base.Clone();
        }

        internal unsafe HandPrintedAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
