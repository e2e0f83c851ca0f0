namespace com.prilatro.gardetix.engine
{
    public sealed class ShortStructuredInput : StructuredInput
    {
        internal unsafe ShortStructuredInput(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }

    public sealed class ShortUnstructuredInput : UnstructuredInput
    {
        internal unsafe ShortUnstructuredInput(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
