/*
 * The base stroke shape holds only a point count; the coordinate getters are left to the subtypes.
 */
namespace com.prilatro.gardetix.engine
{
    public interface IStroke
    {
        int PointCount { get; }
    }
}
