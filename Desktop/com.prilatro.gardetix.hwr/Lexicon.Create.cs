using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed partial class Lexicon
    {
        public static unsafe Lexicon Create(Engine engine, bool enableWordRetrieval)
        {
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            voLexiconInitializer initializer = new voLexiconInitializer { enableWordRetrieval = (byte)(enableWordRetrieval ? 1 : 0) };
            return new Lexicon(engine, Library.CreateObject(engine.NativeReference, 315, &initializer, (uint)sizeof(voLexiconInitializer)));
        }
    }
}
