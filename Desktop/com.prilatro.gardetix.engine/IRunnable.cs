/*
 * A runnable engine object; Run can optionally report to a Progress callback.
 */
namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IRunnable : IEngineObject, IDisposable
    {
        void Run();

        void Run(Progress progress);

    }
}
