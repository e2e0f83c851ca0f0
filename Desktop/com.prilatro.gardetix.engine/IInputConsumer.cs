/*
 * An input that reads from Source, which is itself an IInput, so one consumer can serve as
 * another's Source.
 */
namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IInputConsumer : IInput, IEngineObject, IDisposable
    {
        void Clear(bool keepMemory);

        IInput Source { get; set; }

    }
}
