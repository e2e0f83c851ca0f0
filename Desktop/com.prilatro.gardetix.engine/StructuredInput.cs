/*
 * Adds structured-input features on top of Input: a write-only HandwritingRecommendations
 * property, paired StartInputUnit and EndInputUnit calls, and text given either as a string or as
 * bytes together with the Charset that encodes them. All of these forward this instance to one
 * shared invoker.
 */
namespace com.prilatro.gardetix.engine
{
public abstract class StructuredInput : Input, IStructuredInput
{
public HandwritingRecommendations HandwritingRecommendations
{
    set {
        iStructuredInputInvoker.SetHandwritingRecommendations(this, value);
    }
}
public void StartInputUnit(InputUnit unit)
{
iStructuredInputInvoker.StartInputUnit(this, unit);
}
public void EndInputUnit(InputUnit unit)
{
iStructuredInputInvoker.EndInputUnit(this, unit);
}
public void AddString(string text)
{
iStructuredInputInvoker.AddString(this, text);
}
public void AddString(Charset charset, byte[] text)
{
iStructuredInputInvoker.AddString(this, charset, text);
}
public new StructuredInput Clone()
{
return (StructuredInput)base.Clone();
}
internal unsafe StructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
private static readonly com.prilatro.gardetix.impl.engine.IStructuredInputInvoker iStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IStructuredInputInvoker();
}
}
