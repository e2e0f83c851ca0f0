using System;


namespace com.prilatro.gardetix.engine
{
    /**
     * Interface representing an abstract recognition input. For recognition inputs, events are represented as multiple sequences of strokes. Those strokes are made of points, that are in the device coordinates space. Device coordinate spaces can be enriched with additional channels, such as timestamps or pressure indications.
     *
     * <p>Input interfaces consist primarly of a collection of {@link IStroke} objects. So you can more or less consider this interface an {@link System.Collections.IList} with resources attached.</p>
     */
    public interface IInput : IEngineObject, IDisposable
    {
        /**
         * Clears the resources attached (read: the data used by recognition) to this recognition input.
         *
         * <p>Between recognition processes, the developer is invited to call this method to remove the previously recognized data. As a result, the behavior of the recognition engine is more predictable because the data it actually recognizes is always the same.</p>
         *
         * <p>However, it might be inconvenient from a performance standpoint because each call to this method "impoverishes" the input, so the recognition engine needs to compensate by taking more time in computations.</p>
         *
         * <p>The developer decides whether he calls this method or not in regards to his individual needs, but we recommend to clear inputs between two consecutive recognitions.</p>
         *
         * <p>One can choose whether the method should keep or free the memory associated with input using the <code>keepMemory</code> parameter. In case the field is frequently used (there are a lot of deletion and subsequent insertion), it is faster to keep the memory booked in the input. If there are large inputs that will not be used again, the developer has to set the parameter as <code>false</code>.</p>
         *
         * @param keepMemory if true keep allocated memory (faster), else free memory (must be true if the resources are too big)
         */
        void Clear (bool keepMemory);
    }
}
