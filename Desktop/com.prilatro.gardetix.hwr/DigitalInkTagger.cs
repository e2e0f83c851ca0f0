/*
 * DigitalInkTagger is a handwriting context that tags its input. Create checks the engine and asks
 * the native library for the object. Detection sensitivity can then be read or set per TagType,
 * Run starts the work with or without a progress object, and Tags returns the resulting list.
 * Sensitivity and tag calls go through one static invoker and Run goes through another; all
 * taggers share both.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class DigitalInkTagger : HandwritingContext, IRunnable
    {
        private static readonly IDigitalInkTaggerInvoker iDigitalInkTaggerInvoker = new IDigitalInkTaggerInvoker();
        private static readonly IRunnableInvoker iRunnableInvoker = new IRunnableInvoker();

        public static unsafe DigitalInkTagger Create(Engine engine)
        {
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }

            return new DigitalInkTagger(engine, Library.CreateObject(engine.NativeReference, 324));
        }

        public float GetDetectionSensitivity(TagType type)
        {
            return iDigitalInkTaggerInvoker.GetDetectionSensitivity(this, type);
        }

        public void SetDetectionSensitivity(TagType type, float sensitivity)
        {
            iDigitalInkTaggerInvoker.SetDetectionSensitivity(this, type, sensitivity);
        }

        public TagList Tags
        {
            get { return iDigitalInkTaggerInvoker.GetTags(this); }
        }

        public void Run()
        {
            // Forwards to Run(Progress) with a null progress object.
            Run(null);
        }

        public void Run(Progress progress)
        {
            iRunnableInvoker.Run(this, progress);
        }

        public new DigitalInkTagger Clone() {
            return (DigitalInkTagger) base.Clone();
        }

        internal unsafe DigitalInkTagger(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
