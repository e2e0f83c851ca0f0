using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Training result accessor interface.
    /// </summary>
    public interface ITrainingResultProvider : IEngineObject
    {
        /// <summary>
        /// Gets last training result.
        /// </summary>
        /// <see cref="Trainer.Run()"/>
        /// <see cref="Trainer.Run(Progress)"/>
        Resource Result
        {
            // Holds only the result of the last training run, so read it after Run returns.
            get;
        }

    }
}
