/*
 * A callback that receives amountDone and amountToDo, for example 25 of 100, and returns a bool.
 */
namespace com.prilatro.gardetix.engine
{
    public delegate bool Progress(uint amountDone, uint amountToDo);
}
