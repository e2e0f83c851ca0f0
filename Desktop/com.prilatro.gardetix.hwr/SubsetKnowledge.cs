using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    ///  Resource to constrain recognized labels and word candidates.
    /// 
    /// <para>
    /// This resource extends Alphabet to restrict recognition
    /// to a subset of characters of the alphabet.
    /// </para>
    /// To use a subset, define it first with <see cref="AlphabetKnowledge"/> resource,
    /// then pass the alphabet resource to the subset <see cref="Resource.AddResource(Resource)" />
    /// method.
    /// 
    /// <para>
    /// Initially, the subset is empty.
    /// To add a single character to the subset, use the <see cref="EnableCharacters(string)"/> function.
    /// </para>
    /// <para>
    /// All characters can also be enabled/disabled in the subset, independently of the alphabet,
    /// with the <see cref="EnableAllCharacters()" /> function or the
    /// <see cref="DisableAllCharacters()"/> convenience one.
    /// </para>
    /// <para>
    /// Once a subset has been passed to the engine, 
    /// the recognition results of the engine will be constrained with it.
    /// </para>
    /// </summary>
    /// <example>
    /// The following example shows how to create a subset of the ASCII printable characters.
    /// <code>
    /// &lt;![CDATA[
    /// SubsetKnowledge subset = SubsetKnowledge.Create(engine);
    /// char c;
    /// for (c = 32; c &lt; 127; ++c) {
    ///     subset.EnableCharacters("" + c);
    /// }
    /// ]]>
    /// </code>
    /// </example>
    /// <see cref="Resource"/>
    /// <see cref="AlphabetKnowledge"/>
    public sealed class SubsetKnowledge : Resource
    {
        /// <summary>
        /// Creates  a new instance.
        /// </summary>
        /// <param name="engine">the engine that produces this object.</param>
        /// <returns>the created instance.</returns>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        public static unsafe SubsetKnowledge Create(Engine engine)
        {
            // Checked first so that a null engine fails with this message, not inside the
            // engine.NativeReference access.
            if (engine == null)
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            
            // 318 is the code ServiceInitializer registers for SubsetKnowledge, and the two must
            // stay equal. According to the class summary, the new subset starts empty, so nothing
            // is recognized until characters are enabled.
            return new SubsetKnowledge(engine, Library.CreateObject(engine.NativeReference, 318));
        }
        /// <summary>
        /// Removes every character from this subset.
        /// </summary>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void DisableAllCharacters()
        {
            // Clears the whole subset, whatever the alphabet holds. Calling this and then
            // EnableCharacters builds a set that holds only the listed characters. An alphabet
            // resource must be attached first, or MissingAlphabetKnowledgeException is thrown.
            iSubsetKnowledgeInvoker.DisableAllCharacters(this);
        }

        /// <summary>
        /// Adds every character to this subset.
        /// </summary>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void EnableAllCharacters()
        {
            // Enables every character, whatever the alphabet holds. For example,
            // EnableAllCharacters followed by DisableCharacters("0123456789") leaves every
            // character except the ten digits. An alphabet resource must be attached first.
            iSubsetKnowledgeInvoker.EnableAllCharacters(this);
        }

        /// <summary>
        /// Removes the specified characters from this subset.
        /// Removing an undefined character is a no-op.
        /// </summary>
        /// <param name="characters"> the string representation of characters to remove.</param>
        /// <exception cref="IllegalArgumentException"> if some argument is invalid or missing.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void DisableCharacters(string characters)
        {
            // The string is passed through as it is. Each character in it is removed from the
            // subset.
            iSubsetKnowledgeInvoker.DisableCharacters(this, characters);
        }

        /// <summary>
        /// Removes the specified characters from this subset.
        /// Removing an undefined character is a no-op.
        /// </summary>
        /// <param name="charset"> the encoding of the characters to remove. <ul>
        /// <li>If null, UTF-8 is used by default.
        /// <li>If different from UTF-8, so must be also the subset alphabet.
        /// <li>See supported encodings.</param>
        /// <param name="characters"> the encoded characters to remove.</param>
        /// <exception cref="IllegalArgumentException"> if some argument is invalid or missing.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void DisableCharacters(Charset charset, byte[] characters)
        {
            // A null charset means UTF-8. If the charset is not UTF-8, the alphabet attached to
            // this subset must use the same encoding. The bytes must be encoded with that charset.
            iSubsetKnowledgeInvoker.DisableCharacters(this, charset, characters);
        }

        /// <summary>
        /// Adds the specified characters to this subset.
        /// </summary>
        /// <param name="characters">the string representation of characters to add.</param>
        /// <exception cref="IllegalArgumentException"> if some argument is invalid or missing.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void EnableCharacters(string characters)
        {
            // Adding a character that is already in the subset is passed to the native call
            // unchanged. Each call adds only to the current subset and never clears it first.
            iSubsetKnowledgeInvoker.EnableCharacters(this, characters);
        }

        /// <summary>
        /// Adds the specified characters to this subset.
        /// </summary>
        /// <param name="charset"> the encoding of the characters to add. <ul>
        /// <li>If null, UTF-8 is used by default.
        /// If different from UTF-8, so must be also the subset alphabet.
        /// <li>See supported encodings.</param>
        /// <param name="characters"> the encoded characters to add.</param>
        /// <exception cref="IllegalArgumentException"> if some argument is invalid or missing.</exception>
        /// <exception cref="IOException"> if any communication error occurs.</exception>
        /// <exception cref="MissingAlphabetKnowledgeException"> if alphabet resource is missing.</exception>
        public void EnableCharacters(Charset charset, byte[] characters)
        {
            // A null charset means UTF-8. If the charset is not UTF-8, the attached alphabet must
            // use the same encoding. The bytes must be encoded with that charset.
            iSubsetKnowledgeInvoker.EnableCharacters(this, charset, characters);
        }
        /// <summary> 
        /// Clones this.
        /// </summary>
        /// <see cref="EngineObject.Clone()" />
        public new SubsetKnowledge Clone()
        {
            // The cast gives callers the derived type and throws InvalidCastException if the clone
            // has another runtime type.
            return (SubsetKnowledge)base.Clone();
        }

        // Instance instantiation
        internal unsafe SubsetKnowledge(Engine engine, void* reference)
            : base(engine, reference)
        {
        }

        // Private
        private static readonly ISubsetKnowledgeInvoker iSubsetKnowledgeInvoker = new ISubsetKnowledgeInvoker();
    }
}
