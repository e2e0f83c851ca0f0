/*
 * A callback that returns the short x coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate short GetShortX (uint i);
}
