using System;


namespace com.prilatro.gardetix.engine
{
    /**
     * An ICompilable is able to compile (e.g load) and decompile (e.g unload) objects the developer created. This is typically the case with resources.
     *
     * <p>A typical workflow is to first create an <code>ICompilable</code>, then use the {@link #Compile()} method to
     * compile it, use it, then call the {@link #Decompile()} method when you don't need it anymore.</p>
     *
     * @see EngineObject
     * @see IEngineObject
     */
    public interface ICompilable : IEngineObject, IDisposable
    {
        /**
         * Returns <code>true</code> if the object is compiled, <code>false</code> otherwise.
         */
        bool Compiled
        {
            get;
        }

        /**
         * Compiles the object without progress support.
         *
         * <p>If the object is configured and needs to be compiled, this method will compile it. If the object is already
         * compiled and does not need a recompilation, this method does nothing.</p>
         *
         * <p>Common use cases for compilation are:</p>
         * <ul>
         * <li>a {@link Configuration}, compilation will turn configuration values into readable values by the recognition engine</li>
         * <li>a {@link Resource}, compilation will load the resource data (such as dictionaries or models...)</li>
         * </ul>
         *
         * @throws System.InvalidOperationException  if this object is not in a state that allows compilation
         */
        void Compile ();

        /**
         * Compiles the object with progress support.
         *
         * <p>If the object is configured and needs to be compiled, this method will compile it. If the object is already
         * compiled and does not need a recompilation, this method does nothing.</p>
         *
         * <p>Common use cases for compilation are:</p>
         * <ul>
         * <li>a {@link Configuration}, compilation will turn configuration values into readable values by the recognition engine</li>
         * <li>a {@link Resource}, compilation will load the resource data (such as dictionaries or models...)</li>
         * </ul>
         *
         * @param progress an optional (can be null) {@link Progress} object that will listen to recognition progress notifications.
         *
         * @throws System.InvalidOperationException if this object is not in a state that allows compilation.
         * @throws CanceledException if the compilation of this object is interrupted using a compilation {@link Progress} object.
         */
        void Compile (Progress progress);

        /**
         * Decompiles the object without progress support.
         *
         * If the object is compiled, this method will decompile it. If the object is not compiled, this method does nothing.
         * <p>Common use cases for decompilation are:</p>
         * <ul>
         * <li>a {@link Resource}, decompilation will unload the local resource data from memory (such as dictionaries or models...)</li>
         * </ul>
         *
         * @throws System.InvalidOperationException if this object cannot be decompiled at this time depending on its state
         */
        void Decompile ();

        /**
         * Decompiles the object with progress support.
         *
         * <p>If the object is compiled, this method will decompile it. If the object is not compiled, this method does nothing.</p>
         *
         * <p>Common use cases for decompilation are:</p>
         * <ul>
         * <li>a {@link Grammar}, decompilation will unload the local resource data from memory (such as dictionaries or models...)</li>
         * </ul>
         *
         * @param progress an optional {@link Progress} object that will listen to recognition progress notifications.
         *
         * @throws System.InvalidOperationException  if this object cannot be decompiled at this time depending on its state.
         * @throws CanceledException if the decompilation of this object is interrupted using a decompilation {@link Progress}. object.
         */
        void Decompile (Progress progress);
    }
}
