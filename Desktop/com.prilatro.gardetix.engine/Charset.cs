/*
 * Wraps a native charset object that belongs to an engine. Create gets a native handle from the
 * library, and every other member passes this instance to one static invoker. The char overloads
 * widen to int and reuse the code-point overloads, so each operation has a single forwarding path.
 */
namespace com.prilatro.gardetix.engine
{
public sealed partial class Charset : EngineObject
{
        public static unsafe Charset Create(Engine engine)
        {
            // A null engine is rejected before engine.NativeReference is read, with an explicit
            // NullReferenceException.
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            return new Charset(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, 101));
        }
public static Charset Create(Engine engine, CodedCharacterSet codedCharacterSet, CharacterEncodingScheme characterEncodingScheme, char defaultCharacter)
{
// Masking with 0xffff leaves the value unchanged ('A' stays 65) but makes it an int, so the call
// resolves to the code-point overload instead of recursing.
return Create(engine, codedCharacterSet, characterEncodingScheme, defaultCharacter & 0xffff);
}
public CodedCharacterSet CodedCharacterSet
{
    get {
        return iCharsetInvoker.GetCodedCharacterSet(this);
}
        }
public CharacterEncodingScheme CharacterEncodingScheme
{
    get {
        return iCharsetInvoker.GetCharacterEncodingScheme(this);
    }
    set {
        iCharsetInvoker.SetCharacterEncodingScheme(this, value);
    }
}
public int GetDefaultCharacter()
{
return iCharsetInvoker.GetDefaultCharacter(this);
}
public void SetDefaultCharacter(char defaultCharacter)
{
SetDefaultCharacter(defaultCharacter & 0xffff);
}
public void SetDefaultCharacter(int codePoint)
{
iCharsetInvoker.SetDefaultCharacter(this, codePoint);
}
public void AddMapping(char character, int internalCharacter)
{
AddMapping(character & 0xffff, internalCharacter);
}
public void AddMapping(int codePoint, int internalCharacter)
{
iCharsetInvoker.AddMapping(this, codePoint, internalCharacter);
}
public byte[] Convert(Charset charset, byte[] str)
{
return iCharsetInvoker.Convert(this, charset, str);
}
public new Charset Clone()
{
return (Charset)base.Clone();
}
internal unsafe Charset(Engine engine, void* reference) : base(engine, reference)
{
}
/// <summary>
/// Static, so one invoker serves every Charset.
/// </summary>
private static readonly com.prilatro.gardetix.impl.engine.ICharsetInvoker iCharsetInvoker = new com.prilatro.gardetix.impl.engine.ICharsetInvoker();
}
}
