/*
 * A stroke whose point coordinates are read one index at a time as int.
 */
namespace com.prilatro.gardetix.engine
{
    public interface IIntStroke : IStroke
    {
        int GetX(int i);
        int GetY(int i);
    }
}
