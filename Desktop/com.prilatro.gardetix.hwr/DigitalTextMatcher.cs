/*
 * DigitalTextMatcher is an engine object that tests whether a piece of text matches, and it can
 * have other engine objects attached to it. Create checks the engine and asks the native library
 * for the object. Attach, detach, count and indexed lookup go through one static attach-target
 * invoker, while Matches, which takes either a string or charset-encoded bytes, goes through a
 * second static invoker. Every matcher shares both invokers.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class DigitalTextMatcher : EngineObject, IAttachTarget
    {
        private static readonly IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();

        private static readonly IDigitalTextMatcherInvoker iDigitalTextMatcherInvoker =
            new IDigitalTextMatcherInvoker();

        public static unsafe DigitalTextMatcher Create(Engine engine)
        {
            // A null engine is rejected before its NativeReference is read, with a message naming
            // the parent engine.
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }

            return new DigitalTextMatcher(engine, Library.CreateObject(engine.NativeReference, 306));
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

        public bool Matches(string str)
        {
            return iDigitalTextMatcherInvoker.Matches(this, str);
        }

        /// <summary>
        /// The byte overload takes the charset before the data, so the encoding of the text is
        /// given explicitly rather than assumed.
        /// </summary>
        public bool Matches(Charset charset, byte[] str)
        {
            return iDigitalTextMatcherInvoker.Matches(this, charset, str);
        }

        public new DigitalTextMatcher Clone() {
            return (DigitalTextMatcher) base.Clone();
        }

        internal unsafe DigitalTextMatcher(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
