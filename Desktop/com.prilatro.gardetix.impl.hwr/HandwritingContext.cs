using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.impl.hwr
{
    /// <summary>
    /// Properties.
    /// </summary>
    public enum VO_HANDWRITINGCONTEXT_PROP
    {
        /// <summary> 
        /// Speed-quality compromise property.
        /// </summary>
        VO_SPEED_QUALITY_COMPROMISE = 19660800
    }

    /// <summary>
    /// Read-only properties.
    /// </summary>
    public enum VO_HANDWRITINGCONTEXT_TPROP
    {
        /// <summary>
        /// The maximum number of handwriting context the engine is allowed to run simultaneously.
        /// </summary>
        VO_USER_HWCTX_LIMIT = 0,
        /// <summary>
        /// The actual number of handwriting contexts the engine is currently running simultaneously.
        /// </summary>
        VO_USER_HWCTX_COUNT = 1
    }
}
