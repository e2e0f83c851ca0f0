/*
 * Property identifiers with three consecutive values starting at 262144.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_ENGINEOBJECT_PROP
    {
        VO_USER_REFERENCE_COUNT = 262144,
        VO_ATTACH_REFERENCE_COUNT = 262145,
        VO_MEMORY_USAGE = 262146
    }
}
