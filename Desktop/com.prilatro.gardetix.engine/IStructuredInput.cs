/*
 * Input that groups its content into units and accepts text as well as strokes.
 */
namespace com.prilatro.gardetix.engine
{
    using System;

    public interface IStructuredInput : IInput, IEngineObject, IDisposable
    {
        /// <summary>
        /// This property is write-only: callers can set it but can never read it back.
        /// </summary>
        HandwritingRecommendations HandwritingRecommendations {set; }

        void StartInputUnit(InputUnit unit);

        void EndInputUnit(InputUnit unit);

        void AddString(string text);

        void AddString(Charset charset, byte[] text);
    }
}
