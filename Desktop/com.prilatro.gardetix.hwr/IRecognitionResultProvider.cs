using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Recognition result accessor interface.
    /// </summary>
    public interface IRecognitionResultProvider : IEngineObject
    {
        /// <summary>
        /// Gets last recognition result.
        /// </summary>
        /// <see cref="Recognizer.Recognize(InputModel)" />
        /// <see cref="Recognizer.Recognize(InputModel, Progress)" />
        RecognitionResult Result
        {
            // Holds only the last recognition, so a later Recognize call replaces what this
            // returns.
            get;
        }

    }
}
