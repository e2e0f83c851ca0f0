using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Tool for text recognition resource adaptation to writers.
    /// </summary>
/// <remarks>
/// Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.
/// </remarks>
[System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.")]
    public sealed class WriterAdaptationTrainer : Trainer
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="engine">the engine that produces this object.</param>
        /// <returns>the created instance.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        public static unsafe WriterAdaptationTrainer Create(Engine engine)
        {
            // Checked first so that a null engine fails with this message.
            if (engine == null)
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            
            // 305 is the code ServiceInitializer registers for WriterAdaptationTrainer, and the
            // two must stay equal.
            return new WriterAdaptationTrainer(engine, Library.CreateObject(engine.NativeReference, 305));
        }
        /// <summary> 
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new WriterAdaptationTrainer Clone()
        {
            return (WriterAdaptationTrainer)base.Clone();
        }

        // Instance instantiation
        internal unsafe WriterAdaptationTrainer(Engine engine, void* reference)
            : base(engine, reference)
        {
        }
    }
}
