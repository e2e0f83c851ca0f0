/*
 * Abstract base for unstructured inputs that adds only a Clone typed as this class.
 */
namespace com.prilatro.gardetix.engine
{
public abstract class UnstructuredInput : Input, IUnstructuredInput
{
public new UnstructuredInput Clone()
{
return (UnstructuredInput)base.Clone();
}
internal unsafe UnstructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
}
}
