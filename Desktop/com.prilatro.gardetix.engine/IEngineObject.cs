using System;


namespace com.prilatro.gardetix.engine
{
    /**
     * An engine object is an abstract view of any ressource managed by the engine.
     *
     * <p>The engine might provide the developer with lots of kind of engine objects, each one of them designed for a specific purpose </p>
     *
     * In addition, you can create engine objects - for example a {@link CodedCharacterSet} - that are not predefined in the engine through
     * the {@link Engine#CreateObject(int) Engine.CreateObject} method (and handle them with using the {@link ObjectHandler} class) or through their specific creation method.
     *
     * <p>Engine objects are similar to objects you can create in a regular program. Most of the time objects are managed by the garbage
     * collector, which performs automatic memory management.However, special objects needs to be managed explicitly by the developer:
     * the disposal method of the engine object must be called as soon as they are no longer needed by the developer, otherwise resources
     * may remain allocated although they're unused.</p>
     *
     * <p>Engine objects are:</p>
     * <ul>
     * <li>dynamically created: engine objects are not created through a single creation method. Instead, they have several creation methods depending on what the developer wants to do with an engine object</li>
     * <li>dynamically managed: most of the time, engine objects are managed by the garbage collector, at heart, performing automatic memory management. However, some engine objects are not in the scope of the GC like pattern databases</li>
     * <li>polymorphic: with the {@link Engine#CreateObject(int) Engine.CreateObject} method, you can create engine objects that perform a specific purpose in the engine</li>
     * </ul>
     *
     * @see Engine
     * @see ICompilable
     */
    public interface IEngineObject : IDisposable
    {
        /**
         * Returns a handle to the engine.
         */
        Engine Engine
        {
            // Objects from one Engine must not be mixed with another: Attach and the AddStroke
            // overloads that take a stroke object reject objects produced by a different Engine
            // instance.
            get;
        }

        /**
         * Returns a native pointer to this object. Not intended for public use.
         *
         * Due to its nature, this method is declared as unsafe - you cannot use it outside of an unsafe scope.
         */
        unsafe void* NativeReference
        {
            // The void* type means callers need an unsafe context. The pointer refers to this
            // object's native counterpart and is never dereferenced in managed code.
            get;
        }
    }
}
