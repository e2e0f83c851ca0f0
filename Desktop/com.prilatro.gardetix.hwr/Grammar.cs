/*
 * Grammar is a linguistic knowledge resource whose only own member is a Clone that casts back to
 * Grammar.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class Grammar : LinguisticKnowledge
    {
        public new Grammar Clone() {
            return (Grammar) base.Clone();
        }

        internal unsafe Grammar(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
