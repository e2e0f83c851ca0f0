/*
 * A callback that returns the number of points in a stroke, paired with the coordinate callbacks.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate uint GetPointCount ();
}
