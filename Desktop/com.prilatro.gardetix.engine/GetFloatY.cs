/*
 * A callback that returns the float y coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate float GetFloatY (uint i);
}
