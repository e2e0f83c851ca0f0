using System;
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.hwr
{
    /// <summary> 
    /// The unstructured-input analumatic recognizer is the default recognizers of text entered
    /// on a page, typically digital ink text input.
    /// <para>
    /// This recognizer is a helper to build <see cref="ITextRecognizer"/> instances.
    /// This class requires given languages to be provided as knowledge handled
    /// with the help of the following types: <see cref="AlphabetKnowledge"/>, 
    /// <see cref="LinguisticKnowledge"/> and <see cref="SubsetKnowledge"/> (see <see cref="Resource"/>'s
    /// specialized subclasses). Primary scripts should first be added (with
    /// <see cref="Resource.AddResource(Resource)"/>) as AlphabetKnowledge and then added as a resources of LinguisticKnowledge;
    /// LinguisticKnowledge resources are auto-imported as some required SubsetKnowledge resources.
    /// Any other SubsetKnowledge resource should be added (with <see cref="SubsetKnowledge.AddTarget(HandwritingContext)"/>)
    /// to this recognizer (otherwise, they can be ignored).
    /// </para>
    /// <para>
    /// Deprecated languages are supported and can be used by any input mode but they are optional.
    /// Asian languages are not supported by this structured input recognizer mode.
    /// 
    /// This recognizer can be used with asynchronous and synchronous recognition modes.
    /// However, when used in a synchronous recognition mode, it must contain only
    /// one AlphabetKnowledge resource, which must be a IsolatedAlphabetKnowledge.
    /// 
    /// This recognizer is 'configured' when a RecognitionResult is created.
    /// RecognitionResult will throw an error if all requirements are not met.
    /// </para>
    /// <para>
    /// Notes:
    /// <ul>
    /// <li>A deprecated language always implies the support of its secondary
    /// language (that uses primarily the same characters). For example,
    /// when they are used in this recognizer, Russian and Ukrainian are both
    /// supported by Cyrillic.
    /// <li>Supported input units are: text line and text block. No other types
    /// of input unit are recognized by this recognizer.
    /// <li>If an input contains several non-empty text licols, this recognizer
    /// recognizes only the first one in the container. </ul>
    /// </para>
    /// <para>
    /// This recognizer support both "confined" and "free" recognition of text.
    /// In a text line unit, "confined" recognition means that the recognizer is
    /// assuming that the main component contains the written text and the support
    /// component contains, if needed, a hint about where the writer will stop its
    /// writing (but it can also contain some drawings used as a helper for the
    /// writer). In this mode, for example, a date form text field surrounded by a
    /// box would be recognized only inside this writing guide without any overflow. 
    /// </para>
    /// <para>
    /// "Free" recognition means that the recognizer is assuming that the main
    /// component contains the written text and no other component have a meaning
    /// for the recognizer. In this mode, for example, text written on a piece of
    /// paper is recognized as is, anywhere on the paper.
    /// </para>
    /// </summary>
    /// <see cref="Recognizer"/>
    public sealed class UnstructuredInputRecognizer : Recognizer
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="engine">the engine that produces this object.</param>
        /// <returns>the created instance.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        public static unsafe UnstructuredInputRecognizer Create(Engine engine)
        {
            // Checked first so that a null engine fails with this message, not inside the
            // engine.NativeReference access.
            if (engine == null)
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            
            // 302 is the code ServiceInitializer registers for UnstructuredInputRecognizer, and
            // the two must stay equal. The native object is created before the managed wrapper, so
            // if CreateObject throws, no wrapper is built.
            return new UnstructuredInputRecognizer(engine, Library.CreateObject(engine.NativeReference, 302));
        }

        // Specific
        /// <summary> 
        /// Enables multiline mode for digital ink recognition.
        /// </summary>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        public unsafe void ResetDisableMultipleLines()
        {
            // Writes one property on this recognizer's native object through the owning engine's
            // handle. The property code and the value 0x1 are passed unchanged, and nothing is
            // read back. Each call makes the native write again.
            Library.SetProperty(Engine.NativeReference, NativeReference, 19791872, null, 0x1);
        }

        /// <summary> 
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new UnstructuredInputRecognizer Clone()
        {
            // base.Clone returns the base type. The cast gives callers the derived type and throws
            // InvalidCastException if the clone has another runtime type.
            return (UnstructuredInputRecognizer)base.Clone();
        }

        // Instance instantiation
        internal unsafe UnstructuredInputRecognizer(Engine engine, void* reference)
            : base(engine, reference)
        {
        }
    }
}
