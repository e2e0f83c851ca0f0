/*
 * Wraps a native coded character set handle and only adds a Clone typed as this class.
 */
namespace com.prilatro.gardetix.engine
{
public sealed class CodedCharacterSet : EngineObject
{
public new CodedCharacterSet Clone()
{
return (CodedCharacterSet)base.Clone();
}
internal unsafe CodedCharacterSet(Engine engine, void* reference) : base(engine, reference)
{
}
}
}
