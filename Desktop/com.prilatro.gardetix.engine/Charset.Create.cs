using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed partial class Charset
    {
        public static unsafe Charset Create(Engine engine, CodedCharacterSet codedCharacterSet, CharacterEncodingScheme characterEncodingScheme, int defaultCharacter)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            voCharsetInitializer initializer = new voCharsetInitializer();
            initializer.ccs = codedCharacterSet.NativeReference;
            initializer.ces = (int)characterEncodingScheme;
            initializer.defaultChar = defaultCharacter;
            return new Charset(engine, Library.CreateObject(engine.NativeReference, 101, &initializer, (uint)sizeof(voCharsetInitializer)));
        }
    }
}
