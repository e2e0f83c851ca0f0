namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Recognition mode. Either synchronous (e.g. segment recognition in EdgeWriting)
    /// or asynchronous (e.g. word recognition).
    /// </summary>
/// <remarks>
/// Obsoleted as of 4.3.4.0, - now the switch between synchronous or asynchronous recognition mode depends on the AlphabetKnowledge resource(s) being used.
/// </remarks>
[System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - now the switch between synchronous or asynchronous recognition mode depends on the AlphabetKnowledge resource(s) being used.")]
    public enum RecognitionMode
    {
        /// <summary>
        /// Recognition mode is determined from attached resources
        /// </summary>
        AUTO = 0,
        /// <summary> 
        /// Recognition being done word by word.
        /// </summary>
        ASYNCHRONOUS = 1,
        /// <summary>
        /// Recognition being done character by character.
        /// </summary>
        SYNCHRONOUS = 2,
    }
}
