/*
 * Adds words to a native lexicon and obtains a WordIterator over its words. AddWord(target, word)
 * converts the word with Invocation.Text and passes a null charset to the byte overload. The byte
 * overload pins the bytes and passes their address and count in a voString.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ILexiconInvoker
    {
        // Methods
        private const int ADD_WORD = 0;
        private const int GET_WORDS = 1;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct AddWordParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* str;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetWordsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 351;

        public void AddWord(EngineObject target, string word)
        {
            AddWord(target, null, Invocation.Text(word));
        }

        public void AddWord(EngineObject target, Charset charset, byte[] word)
        {
            fixed (byte* bytes = word)
            {
                // An empty word pins to a null pointer with byteCount 0, while a null array throws
                // at word.Length before any native call.
                voString str = new voString { bytes = bytes, byteCount = word.Length };
                AddWordParameters p = new AddWordParameters { charset = Invocation.Ref(charset), str = &str };
                Invocation.Void(target, IFACE, ADD_WORD, &p, sizeof(AddWordParameters));
            }
        }

        public WordIterator GetWords(EngineObject target)
        {
            GetWordsParameters p = new GetWordsParameters();
            // The returned object is cast to WordIterator, the type ServiceInitializer registers
            // under code 320.
            return (WordIterator)Invocation.Object(target, IFACE, GET_WORDS, &p, sizeof(GetWordsParameters));
        }


    // Constructors
        public ILexiconInvoker()
        {
        }

    }
}
