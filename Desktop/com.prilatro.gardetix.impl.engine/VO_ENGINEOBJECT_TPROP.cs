/*
 * The values are implicit: VO_USER_OBJ_LIMIT is 0 and VO_USER_OBJ_COUNT is 1.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public enum VO_ENGINEOBJECT_TPROP
    {
        VO_USER_OBJ_LIMIT,
        VO_USER_OBJ_COUNT
    }
}
