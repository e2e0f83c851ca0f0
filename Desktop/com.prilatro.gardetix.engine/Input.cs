/*
 * Abstract base for every ink input: Clear forwards its keepMemory flag to a shared invoker, and
 * Clone narrows the inherited copy to Input.
 */
namespace com.prilatro.gardetix.engine
{
public abstract class Input : EngineObject, IInput
{
public void Clear(bool keepMemory)
{
iInputInvoker.Clear(this, keepMemory);
}
public new Input Clone()
{
return (Input)base.Clone();
}
protected unsafe Input(Engine engine, void* reference) : base(engine, reference)
{
}
private static readonly com.prilatro.gardetix.impl.engine.IInputInvoker iInputInvoker = new com.prilatro.gardetix.impl.engine.IInputInvoker();
}
}
