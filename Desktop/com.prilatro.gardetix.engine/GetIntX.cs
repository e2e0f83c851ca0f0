/*
 * A callback that returns the integer x coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate int GetIntX (uint i);
}
