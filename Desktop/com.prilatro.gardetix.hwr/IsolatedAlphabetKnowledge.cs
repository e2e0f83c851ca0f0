/*
 * IsolatedAlphabetKnowledge adds nothing to AlphabetKnowledge except a constructor that passes
 * engine and reference on, and a Clone typed to itself.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    public sealed class IsolatedAlphabetKnowledge : AlphabetKnowledge
    {
        public new IsolatedAlphabetKnowledge Clone() {
            return (IsolatedAlphabetKnowledge) base.Clone();
        }

        internal unsafe IsolatedAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
