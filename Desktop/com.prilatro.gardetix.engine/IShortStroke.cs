/*
 * A stroke with short coordinates, so each value lies in -32768 to 32767.
 */
namespace com.prilatro.gardetix.engine
{
    public interface IShortStroke : IStroke
    {
        short GetX(int i);
        short GetY(int i);
    }
}
