namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IUnstructuredInput : IInput, IEngineObject, IDisposable
    {
    }
}
