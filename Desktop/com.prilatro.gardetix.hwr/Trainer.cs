using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Base release trainer interface.
    /// </summary>
/// <remarks>
/// Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.
/// </remarks>
[System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.")]
    public abstract class Trainer : HandwritingContext, com.prilatro.gardetix.engine.IRunnable
    {
        /// <summary>
        /// Gets training result.
        /// </summary>
        public Resource Result
        {
            get
            {
                // This holds only the result of the last training run, so read it after Run has
                // returned.
                return iTrainingResultProviderInvoker.GetResult(this);
            }
        }
        /// <summary> 
        /// Synchronously runs this runnable object.
        /// </summary>
        /// <exception cref="InterruptedException"> if this call is interrupted.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="InvalidOperationException"> if this runnable object is already in use.</exception>
        /// <see cref="Run(Progress)" />
        public void Run()
        {
            // Same as Run(Progress) with no progress tracking, and it throws the same exceptions.
            Run(null);
        }

        /// <summary>
        /// Synchronously runs this runnable object with progress.
        /// </summary>
        /// <param name="progress"> an interface to follow up this time-consumming job; can be null.</param>
        /// <exception cref="InterruptedException"> if this call is interrupted.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="InvalidOperationException"> if this runnable object is already in use.</exception>
        /// <exception cref="IncompleteTrainingSetException"> if trained resources are incomplete.</exception>
        /// <exception cref="MissingSourceException"> if some source is missing.</exception>
        public void Run(Progress progress)
        {
            // The run is synchronous, so this call blocks until training ends. A second Run on the
            // same trainer while one is still active throws InvalidOperationException, so callers
            // sharing a trainer must take turns.
            iRunnableInvoker.Run(this, progress);
        }

        /// <summary>
        /// Records labeled-ink.
        /// </summary>
        /// <param name="label"> labeled-ink; can not be null.</param>
        /// <exception cref="IllegalArgumentException"> if parameter is missing or invalid (e.g. null).</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="CharStrokeLimitExceededException"> if some sample data has more strokes than the engine allows (typically more than 255).</exception>
        /// <exception cref="FormatException"> if numeric conversion fails.</exception>
        public void RecordSample(string label)
        {
            // The label must not be null. A sample with more strokes than the engine allows throws
            // CharStrokeLimitExceededException.
            iTrainerInvoker.RecordSample(this, label);
        }

        /// <summary>
        /// Records labeled-ink.
        /// </summary>
        /// <param name="charset"> encoding of label; null means that UTF-8 is used.</param>
        /// <param name="label"> labeled-ink; can not be null; data must be encoded with the charset encoding.</param>
        /// <exception cref="IllegalArgumentException"> if some parameter is missing or invalid (e.g. null).</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="CharStrokeLimitExceededException"> if some sample data has more strokes than the engine allows (typically more than 255).</exception>
        public void RecordSample(Charset charset, byte[] label)
        {
            // A null charset means UTF-8. The label bytes must already be in that encoding.
            iTrainerInvoker.RecordSample(this, charset, label);
        }
        /// <summary> 
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new Trainer Clone()
        {
            // The cast gives callers the derived type and throws InvalidCastException if the clone
            // has another runtime type.
            return (Trainer)base.Clone();
        }

        // Instance instantiation
        internal unsafe Trainer(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly IRunnableInvoker iRunnableInvoker = new IRunnableInvoker();
        /// <summary>
        /// The three invokers are static and are created once, when the class is first used. Every
        /// trainer instance shares them, and they are chosen per call by the object passed in.
        /// </summary>
        private static readonly ITrainerInvoker iTrainerInvoker = new ITrainerInvoker();
        private static readonly ITrainingResultProviderInvoker iTrainingResultProviderInvoker = new ITrainingResultProviderInvoker();
    }
}
