/*
 * A callback that returns the short y coordinate of point i.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate short GetShortY (uint i);
}
