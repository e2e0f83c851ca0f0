/*
 * CursiveAlphabetKnowledge adds nothing to AlphabetKnowledge beyond a constructor and a Clone that
 * casts the base clone back to its own type.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    public sealed class CursiveAlphabetKnowledge : AlphabetKnowledge
    {
        public new CursiveAlphabetKnowledge Clone() {
            return (CursiveAlphabetKnowledge) base.Clone();
        }

        internal unsafe CursiveAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
