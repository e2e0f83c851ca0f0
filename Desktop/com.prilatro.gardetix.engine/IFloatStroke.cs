using System;

namespace com.prilatro.gardetix.engine
{
    /**
     * Represents a stroke of points associated with device coordinates, which are floating point-based.
     */
    public interface IFloatStroke : IStroke
    {
        /**
         * Gets the x coordinate of the specified point of this stroke
         *
         * @param i the index of the point of which the x coordinate is to be returned, its value must be greater or equal to 0
         *
         * @return the x coordinate of the specified point
         *
         * @throws System.IndexOutOfRangeException if i is out of bounds
         */
        float GetX (int i);

        /**
         * Gets the y coordinate of the specified point of this stroke
         *
         * @param i the index of the point of which the y coordinate is to be returned, its value must be greater or equal to 0
         *
         * @return the y coordinate of the specified point
         *
         * @throws System.IndexOutOfRangeException if i is out of bounds
         */
        float GetY (int i);
    }
}
