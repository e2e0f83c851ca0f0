using System;
using System.IO;

using com.prilatro.gardetix.engine;


namespace com.prilatro.gardetix.impl.engine
{
    /**
     * A class to initialize the runtime behavior of the engine on the native side (e.g what exception should be thrown when a particular error code is set by the engine).
     *
     * <b>This class is not intended for "developer API" consumption and should therefore not be considered as part of our public API. This
     * class is made of access to native functions declared publicly, it turns out that because the native library works by static method invocations,
     * the class needs to be public. Therefore, we enforce any access to it to go through a meaningful and consistent view of the API, hence the
     * batch of "friend" classes.</b>
     */
    public sealed class ServiceInitializer
    {
        /**
         * Empty method that is triggered when the service initializer class is loaded by the environment.
         */
        public static void Initialize ()
        {
        }

        /// <summary>
        /// The static constructor runs once, before the first access to the class. That is why
        /// calling the empty Initialize is enough to perform every registration below.
        /// </summary>
        static ServiceInitializer ()
        {
            // Each object type code from 0x64 to 0x6e is bound to exactly one concrete class. A
            // new type needs a code not already used here.
            EngineObjectFactory.Register (0x00000065, typeof (Charset));
            EngineObjectFactory.Register (0x00000064, typeof (CodedCharacterSet));
            EngineObjectFactory.Register (0x0000006c, typeof (FloatStructuredInput));
            EngineObjectFactory.Register (0x00000068, typeof (FloatUnstructuredInput));
            EngineObjectFactory.Register (0x00000066, typeof (Input));
            EngineObjectFactory.Register (0x0000006d, typeof (IntStructuredInput));
            EngineObjectFactory.Register (0x00000069, typeof (IntUnstructuredInput));
            EngineObjectFactory.Register (0x0000006e, typeof (ShortStructuredInput));
            EngineObjectFactory.Register (0x0000006a, typeof (ShortUnstructuredInput));
            EngineObjectFactory.Register (0x0000006b, typeof (StructuredInput));
            EngineObjectFactory.Register (0x00000067, typeof (UnstructuredInput));
            // Error codes are layered: the top byte selects a category (0x01 argument, 0x02
            // invalid operation, 0x03 invalid state, 0x04 runtime error), and the lower bytes
            // refine it. For example, 0x01020002 maps to IndexOutOfRangeException inside the
            // argument category.
            ExceptionFactory.Register (0x01000000, typeof (System.ArgumentException));
            ExceptionFactory.Register (0x02000000, typeof (System.InvalidOperationException));
            ExceptionFactory.Register (0x03000000, typeof (com.prilatro.gardetix.engine.InvalidStateException));
            ExceptionFactory.Register (0x04000000, typeof (com.prilatro.gardetix.engine.RuntimeErrorException));
            // The second byte groups related codes within a category: 0x0101 missing references,
            // 0x0102 invalid values, 0x0103 user buffers and callbacks, 0x0104 type and property
            // lookups.
            ExceptionFactory.Register (0x01010000, typeof (NoSuchReferenceException));
            ExceptionFactory.Register (0x01010001, typeof (NoSuchEngineException));
            ExceptionFactory.Register (0x01010002, typeof (NoSuchObjectException));
            ExceptionFactory.Register (0x01020000, typeof (com.prilatro.gardetix.engine.InvalidVersionException));
            ExceptionFactory.Register (0x01020001, typeof (com.prilatro.gardetix.engine.InvalidCertificateException));
            ExceptionFactory.Register (0x01020002, typeof (System.IndexOutOfRangeException));
            ExceptionFactory.Register (0x01020003, typeof (com.prilatro.gardetix.engine.InvalidObjectException));
            ExceptionFactory.Register (0x01020004, typeof (InvalidOptionException));
            ExceptionFactory.Register (0x01020005, typeof (InvalidSizeException));
            ExceptionFactory.Register (0x01020006, typeof (com.prilatro.gardetix.engine.NoSuchElementException));
            ExceptionFactory.Register (0x01030000, typeof (InvalidUserBufferException));
            ExceptionFactory.Register (0x01030001, typeof (InvalidCallbackException));
            ExceptionFactory.Register (0x01040000, typeof (NoSuchTypeException));
            ExceptionFactory.Register (0x01040001, typeof (TypeNotConcreteException));
            ExceptionFactory.Register (0x01040002, typeof (NoSuchConstructorException));
            ExceptionFactory.Register (0x01040003, typeof (NoSuchInterfaceException));
            ExceptionFactory.Register (0x01040004, typeof (NoSuchPropertyException));
            ExceptionFactory.Register (0x01040005, typeof (com.prilatro.gardetix.engine.ReadOnlyPropertyException));
            ExceptionFactory.Register (0x01040006, typeof (com.prilatro.gardetix.engine.UnsupportedSerializationException));
            // Subcodes of the 0x03 invalid-state category, each tied to its own engine exception
            // type.
            ExceptionFactory.Register (0x03010000, typeof (com.prilatro.gardetix.engine.LimitExceededException));
            ExceptionFactory.Register (0x03010001, typeof (com.prilatro.gardetix.engine.NotCompiledException));
            ExceptionFactory.Register (0x03010002, typeof (com.prilatro.gardetix.engine.ModificationAccessDeniedException));
            ExceptionFactory.Register (0x03010003, typeof (com.prilatro.gardetix.engine.UnmatchedInputUnitException));
            // Subcodes of the 0x04 runtime category use the standard .NET exception where one
            // exists, such as OutOfMemoryException and IOException.
            ExceptionFactory.Register (0x04000001, typeof (System.OutOfMemoryException));
            ExceptionFactory.Register (0x04000002, typeof (System.IO.IOException));
            ExceptionFactory.Register (0x04000003, typeof (com.prilatro.gardetix.engine.PrematureEndOfDataException));
            ExceptionFactory.Register (0x04000004, typeof (com.prilatro.gardetix.engine.InternalErrorException));
            ExceptionFactory.Register (0x04000005, typeof (com.prilatro.gardetix.engine.CanceledException));
        }

        /// <summary>
        /// Private constructor: the class is only a holder for static registration and is never
        /// instantiated.
        /// </summary>
        private ServiceInitializer ()
        {
        }
    }
}
