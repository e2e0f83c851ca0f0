using System;


namespace com.prilatro.gardetix.engine
{
    /**
     * An {@link IEngineObject} can be attached to this object.
     *
     * <p>Attached objects provide extra behaviors to this object. While attached to this object, an {@link IEngineObject} cannot
     * be attached to another {@link IAttachTarget}.</p>
     *
     * @see IEngineObject
     * @see Engine
     */
    public interface IAttachTarget : IEngineObject, IDisposable
    {
        /**
         * Returns the number of attached objects.
         */
        uint AttachedCount
        {
            // Valid GetAttachedAt indices run from 0 to AttachedCount - 1; an index at or past the
            // count returns null instead of throwing. An attached object stays bound here and
            // cannot be attached to another target until it is detached.
            get;
        }

        /**
         * Attaches the provided object.
         *
         * The provided object must be an object produced by the same {@link Engine} instance as this object. The object
         * cannot already be attached to another object.
         *
         * @param obj the object to attach.
         */
        void Attach (EngineObject obj);

        /**
         * Detaches the provided object.
         * @param obj the object to detach.
         *
         * @throws ArgumentException if the provided object is not attached to this object.
         */
        void Detach (EngineObject obj);

        /**
         * Returns the attached object located at a given index.
         *
         * <p>The index must be an integer between 0 and {@link #AttachedCount} - 1, <code>null</code> is returned if the index
         * is out of bounds.</p>
         *
         * @param index the attached object index.
         */
        EngineObject GetAttachedAt (uint index);
    }
}
