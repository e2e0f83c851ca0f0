using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// The structured-input analumatic recognizer is a recognizer specialized in
    /// recognizing digital ink inputs that follow a page-based structure, with
    /// fixed lines of text, like in a form.
    ///  
    /// <para>
    /// Such a recognizer must distinguish between input units that belong to
    /// actual sequences of input items (e.g. text lines), and input units that
    /// do not (e.g. boxes).
    /// The aim of this structure is to allow specific processing that is based on
    /// this structure. 
    /// </para>
    /// <para>
    /// With this recognizer, the input must be specifically structured:
    /// each input unit containing actual (and synchronous) sequences of input
    /// items must contain a main component, the remaining components of the
    /// unit are considered to be unrelated.
    /// </para>
    /// <para>
    /// This structured recognition mode allows the correct management and
    /// calculation of item indexes in the results returned by the recognizer,
    /// allowing to easily determine the area corresponding to each recognized
    /// result. 
    /// </para>
    /// 
    /// The following code snippet shows a typical setup and use of this recognizer:
    /// <code language="CSharp2">
    /// &lt;![CDATA[
    /// // Setup phase
    /// AlphabetKnowledge akc = CursiveAlphabetKnowledge.Create(engine)
    ///  .AddResource(alphabetResource);
    /// LinguisticKnowledge ukc = UnstructuredKnowledgeCollection.Create(engine)
    ///  .AddResource(modelResource);
    /// StructuredInputRecognizer isr = StructuredTextRecognizer.Create(engine)
    ///  .setKnowledgeParameters(akc)
    ///  .setKnowledgeParameters(ukc);
    /// HandwritingContext ctx = DigitalTextLineContext.Create(engine);
    /// 
    /// // Use phase
    /// InputModel model = InputModel.Create(engine);
    /// InputUnit unit = model.addUnit(...);
    /// InputComponent text
    /// = textLineUnit.addComponent(Main).addComponent(InputComponent.Type.MAIN));
    /// InputComponent box
    /// = unit.addComponent(Support).addComponent(InputComponent.Type.OTHER));
    /// 
    /// TupleIterator progress;
    /// ArrayList layouts;
    /// while (...) {
    ///     Stroke s = ...;
    ///     text.addItem(s);
    ///     box.addItem(s);
    ///     isr.update(m, progress);
    ///     while (progress.lastTupleAdded()) {
    ///         progress.next();
    ///         layouts.add(progress.layout());
    ///     }
    /// }
    /// RecognitionResult result = ctx.recognize(m, layouts);
    /// ]]>
    /// </code>
    /// </summary>
    public sealed class StructuredInputRecognizer : Recognizer
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="engine">the engine that produces this object.</param>
        /// <returns>the created instance.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        public static unsafe StructuredInputRecognizer Create(Engine engine)
        {
            // Checked first so that a null engine fails with this message, not inside the
            // engine.NativeReference access.
            if (engine == null)
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            
            // 303 is the code ServiceInitializer registers for StructuredInputRecognizer, and the
            // two must stay equal. The native object is created before the wrapper, so if
            // CreateObject throws, no wrapper is built.
            return new StructuredInputRecognizer(engine, Library.CreateObject(engine.NativeReference, 303));
        }
        /// <summary> 
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new StructuredInputRecognizer Clone()
        {
            // base.Clone returns the base type. The cast gives callers the derived type and throws
            // InvalidCastException if the clone has another runtime type.
            return (StructuredInputRecognizer)base.Clone();
        }

        // Instance instantiation
        internal unsafe StructuredInputRecognizer(Engine engine, void* reference)
            : base(engine, reference)
        {
        }
    }
}
