/*
 * A callback that returns the integer y coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate int GetIntY (uint i);
}
