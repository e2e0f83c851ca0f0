using System;
using System.Collections.Generic;
using System.Reflection;

using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.impl.engine
{
    /**
     * Wraps a native object reference into the managed class registered for its native type.
     */
    public static class EngineObjectFactory
    {
        private static readonly Dictionary<int, Type> types = new Dictionary<int, Type> ();

        public static void Register (int nativeType, Type managedType)
        {
            types[nativeType] = managedType;
        }

        public static unsafe EngineObject Create (Engine engine, void* reference)
        {
            Type type = types[Library.GetType (engine.NativeReference, reference)];
            return (EngineObject) Activator.CreateInstance (type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { engine, Pointer.Box (reference, typeof (void*)) }, null);
        }
    }

    /**
     * Makes the exception registered for a native error code; a code without its own class gets the one of its family (the top byte).
     */
    public static class ExceptionFactory
    {
        private static readonly Dictionary<int, Type> types = new Dictionary<int, Type> ();

        public static void Register (int errorCode, Type exceptionType)
        {
            types[errorCode] = exceptionType;
        }

        public static Exception Create (int errorCode)
        {
            return Create (errorCode, null, null);
        }

        public static Exception Create (int errorCode, string message)
        {
            return Create (errorCode, message, null);
        }

        public static Exception Create (int errorCode, Exception cause)
        {
            return Create (errorCode, null, cause);
        }

        public static Exception Create (int errorCode, string message, Exception cause)
        {
            Type type;
            if (!types.TryGetValue (errorCode, out type))
                type = types[errorCode & 0x7f000000];
            return (Exception) Activator.CreateInstance (type, message, cause);
        }
    }
}
