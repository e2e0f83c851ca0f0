namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Speed/quality compromise policy.
    /// </summary>
    public enum SpeedQualityCompromise
    {
        /// <summary> 
        /// Maximizes speed.
        /// </summary>
        MAXIMIZE_SPEED = 0,

        /// <summary>
        /// Maximizes quality.
        /// </summary>
        MAXIMIZE_QUALITY = 255,
    }
}
