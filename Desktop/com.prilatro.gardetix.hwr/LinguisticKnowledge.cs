/*
 * LinguisticKnowledge is the abstract resource base of Grammar and Vocabulary, adding only a Clone
 * typed to itself.
 */
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr
{
    public abstract class LinguisticKnowledge : Resource
    {
        public new LinguisticKnowledge Clone() {
            return (LinguisticKnowledge) base.Clone();
        }

        internal unsafe LinguisticKnowledge(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
