/*
 * The implicit values run from 0 to 5, so the declaration order fixes each one.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_ENGINE_TPROP
    {
        VO_ENGINE_LIMIT,
        VO_ENGINE_COUNT,
        VO_SPEC_VERSION,
        VO_IMPL_VERSION,
        VO_MEM_STATS,
        VO_DEFAULT_CHARSET
    }
}
