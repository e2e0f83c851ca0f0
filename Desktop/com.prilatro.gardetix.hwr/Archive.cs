/*
 * Archive is a resource created inside a parent engine that other engine objects can be attached
 * to. Create checks the engine and asks the native library for a new object. After that, every
 * attach, detach, count and indexed lookup call is forwarded, together with this archive, to one
 * static invoker that all archives share.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class Archive : Resource, IAttachTarget
    {
        private static readonly IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();

        /// <summary>
        /// Create a new archive
        /// </summary>
        /// <param name="engine">the parent engine</param>
        /// <returns>a new instance of {@code Archive}</returns>
        public static unsafe Archive Create(Engine engine)
        {
            // A null engine is rejected here, before engine.NativeReference would be read.
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }

            return new Archive(engine, Library.CreateObject(engine.NativeReference, 319));
        }

        public uint AttachedCount
        {
            get { return iAttachTargetInvoker.GetAttachedCount(this); }
        }
            
        public void Attach(EngineObject obj)
        {
            iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(EngineObject obj)
        {
            iAttachTargetInvoker.Detach(this, obj);
        }

        public EngineObject GetAttachedAt(uint index)
        {
            return iAttachTargetInvoker.GetAttachedAt(this, index);
        }
        
        /// <summary>
        /// Hides the base Clone and casts its result back to Archive.
        /// </summary>
        public new Archive Clone() {
            return (Archive) base.Clone();
        }

        internal unsafe Archive(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
