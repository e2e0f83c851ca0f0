using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ILexicalUnitInvoker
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
            internal float frequency;
        }

        // Public

    // Constructors
        public ILexicalUnitInvoker()
        {
        }

    }
}
