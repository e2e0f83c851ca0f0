/*
 * Drives a native subset of enabled characters. It can clear or fill the subset in one call, or
 * enable or disable given characters. All four character methods go through the private Characters
 * helper, which takes the method index as a parameter. Enable and disable therefore differ only in
 * the index, 3 or 2, sent to Invocation.Void.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ISubsetKnowledgeInvoker
    {
        // Methods
        private const int DISABLE_ALL_CHARACTERS = 0;
        private const int ENABLE_ALL_CHARACTERS = 1;
        private const int DISABLE_CHARACTERS = 2;
        private const int ENABLE_CHARACTERS = 3;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct EnableDisableAllCharactersParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }
        /// <summary>
        /// The all-characters struct carries no payload; this one adds a charset reference and a
        /// voString pointer after engine and target.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct EnableDisableCharactersParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }

        // Public
        private const int IFACE = 352;

        public void DisableAllCharacters(EngineObject target)
        {
            EnableDisableAllCharactersParameters p = new EnableDisableAllCharactersParameters();
            Invocation.Void(target, IFACE, DISABLE_ALL_CHARACTERS, &p, sizeof(EnableDisableAllCharactersParameters));
        }

        public void EnableAllCharacters(EngineObject target)
        {
            EnableDisableAllCharactersParameters p = new EnableDisableAllCharactersParameters();
            Invocation.Void(target, IFACE, ENABLE_ALL_CHARACTERS, &p, sizeof(EnableDisableAllCharactersParameters));
        }

        public void DisableCharacters(EngineObject target, string characters)
        {
            // For example, DisableCharacters(target, "ab") becomes Characters(target, 2, null,
            // Invocation.Text("ab")), so the string is converted before any pinning.
            Characters(target, DISABLE_CHARACTERS, null, Invocation.Text(characters));
        }

        public void DisableCharacters(EngineObject target, Charset charset, byte[] characters)
        {
            Characters(target, DISABLE_CHARACTERS, charset, characters);
        }

        public void EnableCharacters(EngineObject target, string characters)
        {
            Characters(target, ENABLE_CHARACTERS, null, Invocation.Text(characters));
        }

        public void EnableCharacters(EngineObject target, Charset charset, byte[] characters)
        {
            Characters(target, ENABLE_CHARACTERS, charset, characters);
        }

        /// <summary>
        /// index is used directly as the native method index, so callers pass DISABLE_CHARACTERS or
        /// ENABLE_CHARACTERS; nothing here checks it.
        /// </summary>
        private void Characters(EngineObject target, int index, Charset charset, byte[] characters)
        {
            fixed (byte* bytes = characters)
            {
                // The voString and the parameter struct point into the pinned array, so they are
                // valid only inside this fixed block. An empty array gives a null pointer with
                // byteCount 0.
                voString str = new voString { bytes = bytes, byteCount = characters.Length };
                EnableDisableCharactersParameters p = new EnableDisableCharactersParameters { charset = Invocation.Ref(charset), str = &str };
                Invocation.Void(target, IFACE, index, &p, sizeof(EnableDisableCharactersParameters));
            }
        }


    // Constructors
        public ISubsetKnowledgeInvoker()
        {
        }

    }
}
