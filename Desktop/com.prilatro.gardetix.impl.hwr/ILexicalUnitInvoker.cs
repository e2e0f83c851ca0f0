/*
 * Sends three lexical-unit operations to native code, each with a frequency weight: defining a
 * named regex, defining the main regex, and importing a named vocabulary. The string overloads
 * convert every text argument with Invocation.Text and pass a null charset to the byte overloads.
 * The byte overloads pin the arrays, wrap them as voString values and pass a stack parameter
 * struct to Invocation.Void.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ILexicalUnitInvoker
    {
        // Methods
        private const int DEFINE_REGEX = 0;
        private const int DEFINE_MAIN_REGEX = 1;
        private const int IMPORT_VOCABULARY = 2;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct DefineMainRegexParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* operatorCharset;
            internal unsafe void* symbolCharset;
            internal unsafe voString* regex;
            /// <summary>
            /// The main-regex struct is the named-regex layout without the name pointer, and
            /// sequential layout fixes field order, so the two must not be merged or reordered.
            /// </summary>
            internal float frequency;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct DefineRegexParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* operatorCharset;
            internal unsafe void* symbolCharset;
            internal unsafe voString* name;
            internal unsafe voString* regex;
            internal float frequency;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct ImportVocabularyParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* name;
            internal unsafe void* vocabulary;
            /// <summary>
            /// frequency is passed unchanged; no range is enforced on this side.
            /// </summary>
            internal float frequency;
        }

        // Public
        private const int IFACE = 350;

        public void DefineRegex(EngineObject target, string name, string regex, float frequency)
        {
            DefineRegex(target, null, Invocation.Text(name), Invocation.Text(regex), frequency);
        }

        public void DefineRegex(EngineObject target, Charset charset, byte[] name, byte[] regex, float frequency)
        {
            // Both arrays are pinned in one fixed statement, so both pointers stay valid for the
            // single native call inside it. A zero-length name or regex is passed as a null
            // pointer with byteCount 0.
            fixed (byte* n = name, r = regex)
            {
                voString nameStr = new voString { bytes = n, byteCount = name.Length }, regexStr = new voString { bytes = r, byteCount = regex.Length };
                // The one charset argument fills both the operator charset and the symbol charset;
                // these overloads offer no way to set them apart.
                DefineRegexParameters p = new DefineRegexParameters { operatorCharset = Invocation.Ref(charset), symbolCharset = Invocation.Ref(charset), name = &nameStr, regex = &regexStr, frequency = frequency };
                Invocation.Void(target, IFACE, DEFINE_REGEX, &p, sizeof(DefineRegexParameters));
            }
        }

        public void DefineMainRegex(EngineObject target, string regex, float frequency)
        {
            DefineMainRegex(target, null, Invocation.Text(regex), frequency);
        }

        public void DefineMainRegex(EngineObject target, Charset charset, byte[] regex, float frequency)
        {
            fixed (byte* r = regex)
            {
                voString regexStr = new voString { bytes = r, byteCount = regex.Length };
                DefineMainRegexParameters p = new DefineMainRegexParameters { operatorCharset = Invocation.Ref(charset), symbolCharset = Invocation.Ref(charset), regex = &regexStr, frequency = frequency };
                Invocation.Void(target, IFACE, DEFINE_MAIN_REGEX, &p, sizeof(DefineMainRegexParameters));
            }
        }

        public void ImportVocabulary(EngineObject target, string name, Vocabulary vocabulary, float frequency)
        {
            ImportVocabulary(target, null, Invocation.Text(name), vocabulary, frequency);
        }

        public void ImportVocabulary(EngineObject target, Charset charset, byte[] name, Vocabulary vocabulary, float frequency)
        {
            fixed (byte* bytes = name)
            {
                voString str = new voString { bytes = bytes, byteCount = name.Length };
                // vocabulary.NativeReference is read before the call, so a null vocabulary throws
                // NullReferenceException here. Only the native reference goes into the struct, not
                // the managed object.
                ImportVocabularyParameters p = new ImportVocabularyParameters { charset = Invocation.Ref(charset), name = &str, vocabulary = vocabulary.NativeReference, frequency = frequency };
                Invocation.Void(target, IFACE, IMPORT_VOCABULARY, &p, sizeof(ImportVocabularyParameters));
            }
        }


    // Constructors
        public ILexicalUnitInvoker()
        {
        }

    }
}
