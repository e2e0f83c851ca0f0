using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// <p>
    /// The base class of all handwriting contexts like recognizers
    /// and taggers.
    /// </p>
    /// <p>
    /// An handwriting context extends an engine object in ways that are specific to handwriting
    /// recognition.
    /// </p>
    /// </summary>
    public abstract class HandwritingContext : EngineObject, IAttachTarget, IInputConsumer
    {
        private static readonly IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();
        private static readonly IInputConsumerInvoker iInputConsumerInvoker = new IInputConsumerInvoker();

        /// <summary>
        /// Default maximum number of user attaching this resource
        /// </summary>
        public const int DEFAULT_USER_LIMIT = 128;

        static HandwritingContext()
        {
            com.prilatro.gardetix.impl.hwr.ServiceInitializer.Initialize();
        }

        /// <summary>
        /// Reset the user limit property to its default value
        /// </summary>
        /// <param name="engine">the parent engine</param>
        /// <exception cref="System.NullReferenceException">If <code>engine</code> is null</exception>
        public static unsafe void ResetUserLimit(Engine engine)
        {
            if ((object)engine == null)
            {
                throw new System.NullReferenceException("invald engine: null is not allowed");
            }

            Library.SetTypeProperty(engine.NativeReference, 300, 0, null, 4);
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
        /// Resets the speed quality compromise property back to its default value.
        /// </summary>
        public unsafe void ResetSpeedQualityCompromise()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 19660800, null, 1);
        }
        
        public void Clear(bool keepMemory)
        {
            iInputConsumerInvoker.Clear(this, keepMemory);
        }

        public IInput Source
        {
            get { return iInputConsumerInvoker.GetSource(this); }
            set { iInputConsumerInvoker.SetSource(this, value); }
        }
        
        public new HandwritingContext Clone() {
            return (HandwritingContext) base.Clone();
        }

        protected unsafe HandwritingContext(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
