using System;
using System.Text;

using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.impl.engine
{
    /**
     * Calls a function of a native interface through the Library. Every parameter struct starts with the engine and target
     * references, which are filled here; text goes to and from the engine's default charset as UTF-8.
     */
    internal static unsafe class Invocation
    {
        private static void* Prepare (EngineObject target, void* parameters)
        {
            void* engine = target.Engine.NativeReference;
            ((void**) parameters)[0] = engine;
            ((void**) parameters)[1] = target.NativeReference;
            return engine;
        }

        internal static void Void (EngineObject target, int iface, int index, void* parameters, int size)
        {
            void* engine = Prepare (target, parameters);
            if (!Library.InvokeBooleanInterfaceFunction (engine, Library.GetInterface (engine, iface), index, parameters, (uint) size))
                Library.GetError (engine);
        }

        internal static int Int (EngineObject target, int iface, int index, void* parameters, int size)
        {
            void* engine = Prepare (target, parameters);
            int result = Library.InvokeIntInterfaceFunction (engine, Library.GetInterface (engine, iface), index, parameters, (uint) size);
            if (result == -1)
                Library.GetError (engine);
            return result;
        }

        internal static bool Bool (EngineObject target, int iface, int index, void* parameters, int size)
        {
            return Int (target, iface, index, parameters, size) == 1;
        }

        internal static float Float (EngineObject target, int iface, int index, void* parameters, int size)
        {
            void* engine = Prepare (target, parameters);
            float result = Library.InvokeFloatInterfaceFunction (engine, Library.GetInterface (engine, iface), index, parameters, (uint) size);
            if (result < 0)
                Library.GetError (engine);
            return result;
        }

        internal static EngineObject Object (EngineObject target, int iface, int index, void* parameters, int size)
        {
            void* engine = Prepare (target, parameters);
            void* result = (void*) Library.InvokeLongInterfaceFunction (engine, Library.GetInterface (engine, iface), index, parameters, (uint) size);
            if (result == null)
                Library.GetError (engine);
            return result == null ? null : EngineObjectFactory.Create (target.Engine, result);
        }

        // A first call gets the length of the text, a second fills it.
        internal static byte[] Bytes (EngineObject target, int iface, int index, void* parameters, int size, voString* str)
        {
            Void (target, iface, index, parameters, size);
            byte[] result = new byte[str->byteCount];
            fixed (byte* bytes = result)
            {
                str->bytes = bytes;
                Void (target, iface, index, parameters, size);
            }
            return result;
        }

        internal static voInputRangeElement[] Range (EngineObject target, int iface, int index, void* parameters, int size, voInputRange* range)
        {
            Void (target, iface, index, parameters, size);
            voInputRangeElement[] result = new voInputRangeElement[range->count];
            fixed (voInputRangeElement* elements = result)
            {
                range->elements = elements;
                Void (target, iface, index, parameters, size);
            }
            return result;
        }

        internal static void* Ref (EngineObject obj)
        {
            return obj == null ? null : obj.NativeReference;
        }

        internal static void* Callback (Progress progress)
        {
            return progress == null ? null : Library.GetFunctionPointerForDelegate (progress);
        }

        internal static byte[] Text (string text)
        {
            return Encoding.UTF8.GetBytes (text);
        }

        internal static string Text (byte[] text)
        {
            return Encoding.UTF8.GetString (text);
        }
    }
}
