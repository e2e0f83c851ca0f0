/*
 * A callback that returns the float x coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate float GetFloatX (uint i);
}
