/*
 * Wraps the exports of the native GardeTixEngine library in static methods that turn native
 * failures into managed exceptions. Each wrapper calls one export and checks its failure sign,
 * which is a null pointer, false, -1 or the INVALID_REFERENCE sentinel. On failure it asks
 * GetError for the engine's last error code, and ExceptionFactory maps that code to an exception
 * type registered by ServiceInitializer. The static constructor forces that registration before
 * any call, and it may preload the native module from a per-user registry path. Stream loading and
 * storing pass native read and write callbacks through ReadWriteStub, which captures stream
 * exceptions so they can be attached as the cause once the native call returns.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using com.prilatro.gardetix.engine;


namespace com.prilatro.gardetix.impl.engine
{
    /**
     * Provides a static access to the native library.
     *
     * <b>This class is not intended for "developer API" consumption and should therefore not be considered as part of our public API. This
     * class is made of access to native functions declared publicly, it turns out that because the native library works by static method invocations,
     * the class needs to be public. Therefore, we enforce any access to it to go through a meaningful and consistent view of the API, hence the
     * batch of "friend" classes.</b>
     */
    public sealed unsafe class Library
    {
        /// <summary>
        /// A sentinel that AcquireObject compares against, because a null result is not the failure
        /// sign there; the stream callbacks also return it cast to uint (0xffffffff) to report a
        /// failed read or write.
        /// </summary>
        public static readonly void* INVALID_REFERENCE = (void*) 0xffffffffu;

        /// <summary>
        /// Keeps the unloader of the preloaded module reachable while the class is loaded; it stays
        /// null when no registry key is present.
        /// </summary>
        private static LibraryUnloader unloader;

        /// <summary>
        /// Generic dispatchers: address and index select a native function, and parameters points
        /// to a block of sizeOfParameters bytes. The export is chosen by the expected return type,
        /// and none of these check errors.
        /// </summary>
        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeVoidInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InvokeVoidInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        /// <summary>
        /// U1 reads the return value as a single byte rather than as the default four-byte BOOL.
        /// </summary>
        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeBooleanInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        public static extern bool InvokeBooleanInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeByteInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte InvokeByteInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeShortInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern short InvokeShortInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport("GardeTixEngine", EntryPoint = "voInvokeIntInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InvokeIntInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeLongInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern long InvokeLongInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeFloatInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern float InvokeFloatInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", EntryPoint = "voInvokeDoubleInterfaceFunction", CallingConvention = CallingConvention.Cdecl)]
        public static extern double InvokeDoubleInterfaceFunction (void* engine, void* address, int index, void* parameters, uint sizeOfParameters);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        internal static extern string voTypeToServiceName (void* engine, int type);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voDelegateToFunctionPointer (Delegate d);

        /// <summary>
        /// The certificate struct is passed by reference, and CreateEngine always passes
        /// IntPtr.Zero for options.
        /// </summary>
        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr voCreateEngine (uint version, ref voCertificate certificate, IntPtr options);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voDestroyEngine (void* engine);

        /// <summary>
        /// Returns the last error code for the engine, where 0 means no error; callers pass a null
        /// engine when no engine handle exists.
        /// </summary>
        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int voGetError (void* engine);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voGetInterface (void* engine, int iface);

        /// <summary>
        /// Returns 1 for yes, -1 on failure and any other value for no.
        /// </summary>
        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int voImplements (void* engine, int type, int iface);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int voIsCompatible (void* engine, int type1, int type2);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voGetTypeProperty (void* engine, int type, int property, void* address, uint size);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voSetTypeProperty (void* engine, int type, int property, void* address, uint size);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voCreateObject (void* engine, int type);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voCreateObjectEx (void* engine, int type, void* address, uint size);

        /// <summary>
        /// The native side receives both the read callback and the stream delegate it hands back to
        /// that callback.
        /// </summary>
        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voLoadObject (void* engine, voReadFunc readFunc, StreamRead streamRead);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voMakeObject (void* engine, void* data, uint size);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voStoreObject (void* engine, void* obj, voWriteFunc writeFunc, StreamWrite streamWrite, uint options);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void* voAcquireObject (void* engine, void* obj);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voReleaseObject (void* engine, void* obj);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int voIsSame (void* engine, void* obj1, void* obj2);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int voGetType (void* engine, void* obj);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voGetProperty (void* engine, void* obj, int property, void* address, uint size);

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voSetProperty (void* engine, void* obj, int property, void* address, uint size);

        /// <summary>
        /// Pins the certificate array with fixed so the native side can read it during the call;
        /// the bytes pointer is valid only inside this block. An empty array gives a null pointer
        /// with a length of 0.
        /// </summary>
        public static void* CreateEngine (uint version, sbyte[] certificate)
        {
            fixed (sbyte* bytes = certificate)
            {
                voCertificate c = new voCertificate ();
                c.bytes = (IntPtr) bytes;
                c.length = (uint) certificate.Length;
                IntPtr result = voCreateEngine (version, ref c, IntPtr.Zero);
                // A zero handle means creation failed, and since no engine exists yet the error is
                // read with a null engine. If no error code is set, the zero handle is returned as
                // a null pointer.
                if (result == IntPtr.Zero)
                    GetError (null);
                return (void*) result;
            }
        }

        public static void DestroyEngine (void* engine)
        {
            bool status = voDestroyEngine (engine);
            // The engine no longer exists after this call, so the error is read with a null
            // engine.
            if (!status)
                GetError (null);
        }

        /// <summary>
        /// Throws only when the last error code is nonzero; with code 0 it returns, so callers fall
        /// through and hand back the failed value. Example: CreateObject gets null with code 0 and
        /// returns null to its caller.
        /// </summary>
        public static void GetError (void* engine)
        {
            int error = voGetError (engine);
            if (error != 0)
                throw ExceptionFactory.Create (error);
        }

        /// <summary>
        /// Same check, with the message passed to the exception built for the code.
        /// </summary>
        public static void GetError (void* engine, String message)
        {
            int error = voGetError (engine);
            if (error != 0)
                throw ExceptionFactory.Create (error, message);
        }

        public static void GetError (void* engine, Exception cause)
        {
            int error = voGetError (engine);
            if (error != 0)
                throw ExceptionFactory.Create (error, cause);
        }

        /// <summary>
        /// Used after stream failures, so the exception captured by ReadWriteStub becomes the cause
        /// and its message becomes the text.
        /// </summary>
        public static void GetError (void* engine, String message, Exception cause)
        {
            int error = voGetError (engine);
            if (error != 0)
                throw ExceptionFactory.Create (error, message, cause);
        }

        public static void* GetInterface (void* engine, int iface)
        {
            void* result = voGetInterface (engine, iface);
            // A null interface pointer is the failure sign.
            if (result == null)
                GetError (engine);
            return result;
        }

        /// <summary>
        /// Tri-state result: -1 raises the engine error, 1 gives true and any other value gives
        /// false. Example: 0 gives false, and -1 with error code 0 also gives false once GetError
        /// returns.
        /// </summary>
        public static bool Implements (void* engine, int type, int iface)
        {
            int error = voImplements (engine, type, iface);
            if (error == -1)
                GetError (engine);
            return (error == 1);
        }

        /// <summary>
        /// Same tri-state mapping as Implements.
        /// </summary>
        public static bool IsCompatible (void* engine, int type1, int type2)
        {
            int error = voIsCompatible (engine, type1, type2);
            if (error == -1)
                GetError (engine);
            return (error == 1);
        }

        /// <summary>
        /// The native side writes the property value into the size bytes at address; the caller
        /// owns that buffer and must make it large enough.
        /// </summary>
        public static void GetTypeProperty (void* engine, int type, int property, void* address, uint size)
        {
            bool status = voGetTypeProperty (engine, type, property, address, size);
            if (!status)
                GetError (engine);
        }

        /// <summary>
        /// The native side reads the new value from the size bytes at address.
        /// </summary>
        public static void SetTypeProperty (void* engine, int type, int property, void* address, uint size)
        {
            bool status = voSetTypeProperty (engine, type, property, address, size);
            if (!status)
                GetError (engine);
        }

        public static void* CreateObject (void* engine, int type)
        {
            void* result = voCreateObject (engine, type);
            if (result == null)
                GetError (engine);
            return result;
        }

        /// <summary>
        /// Passes an initializer block of size bytes to voCreateObjectEx; a null result is the
        /// failure sign.
        /// </summary>
        public static void* CreateObject (void* engine, int type, void* initializer, uint size)
        {
            void* result = voCreateObjectEx (engine, type, initializer, size);
            if (result == null)
                GetError (engine);
            return result;
        }

        /// <summary>
        /// These match the shapes of Stream.Read and Stream.Write, so those methods bind directly
        /// as delegates that can be handed to native code.
        /// </summary>
        delegate int StreamRead (byte[] buffer, int offset, int count);
        delegate void StreamWrite (byte[] buffer, int offset, int count);

        /// <summary>
        /// Sequential layout keeps the pointer-then-length field order when the struct is
        /// marshalled by reference to voCreateEngine.
        /// </summary>
        [StructLayout (LayoutKind.Sequential)]
        struct voCertificate
        {
            internal IntPtr bytes;
            internal uint length;
        }

        delegate bool voNotifyProgressFunc (uint amountDone, uint amountToDo, Progress progress);
        /// <summary>
        /// Callback shapes called from native code; each receives a native buffer, its length and
        /// the stream delegate given to voLoadObject or voStoreObject.
        /// </summary>
        delegate uint voReadFunc (IntPtr buffer, uint bufferLength, StreamRead streamRead);
        delegate uint voWriteFunc (IntPtr buffer, uint bufferLength, StreamWrite streamWrite);

        public static void* LoadObject (void* engine, Stream stream)
        {
            // Binds the stream's Read method; the native side passes it back to readFunc on each
            // read.
            StreamRead streamRead = stream.Read;
            // A new stub for each call keeps each call's captured exception separate.
            ReadWriteStub readWriteStub = new ReadWriteStub ();
            voReadFunc readFunc = readWriteStub.readFunc;

            void* result = null;
            result = voLoadObject (engine, readFunc, streamRead);
            // When a callback failed, the stream's own exception is preferred as the cause;
            // otherwise only the native error is thrown.
            if (result == null)
            {
                if (readWriteStub.InnerException != null)
                    GetError (engine, readWriteStub.InnerException.Message, readWriteStub.InnerException);
                else
                    GetError (engine);
            }

            return result;
        }

        /// <summary>
        /// Builds an object from length bytes at data; a null result is the failure sign.
        /// </summary>
        public static void* MakeObject (void* engine, void* data, uint length)
        {
            void* result = voMakeObject (engine, data, length);
            if (result == null)
                GetError (engine);
            return result;
        }

        /// <summary>
        /// Mirrors LoadObject for writing; options is passed to voStoreObject unchanged.
        /// </summary>
        public static void StoreObject (void* engine, void* obj, Stream stream, uint options)
        {
            StreamWrite streamWrite = stream.Write;
            ReadWriteStub readWriteStub = new ReadWriteStub ();
            voWriteFunc writeFunc = readWriteStub.writeFunc;

            bool status = false;
            status = voStoreObject (engine, obj, writeFunc, streamWrite, options);
            if (!status)
            {
                if (readWriteStub.InnerException != null)
                    GetError (engine, readWriteStub.InnerException.Message, readWriteStub.InnerException);
                else
                    GetError (engine);
            }
        }

        /**
         * A stub class that records the exception thrown by a stream callback invoked from the native layer, so that it can
         * be rethrown once the native call has returned.
         */
        sealed class ReadWriteStub
        {
            /// <summary>
            /// Holds the exception thrown by a stream callback; a later failure overwrites an
            /// earlier one.
            /// </summary>
            private Exception innerException = null;

            internal Exception InnerException
            {
                get { return innerException; }
            }

            /// <summary>
            /// Reads up to bufferLength bytes into a managed array, then copies only the bytes
            /// actually read into the native buffer. Example: with bufferLength 4096 and 100 bytes
            /// left, it copies and returns 100; at the end of the stream it returns 0.
            /// </summary>
            internal uint readFunc (IntPtr buffer, uint bufferLength, StreamRead streamRead)
            {
                try
                {
                    byte[] buf = new byte[bufferLength];
                    int read = streamRead (buf, 0, (int) bufferLength);
                    Marshal.Copy (buf, 0, buffer, read);
                    return (uint) read;
                }
                catch (Exception exception)
                {
                    // The exception is stored and the sentinel returned, rather than letting it
                    // unwind through the native caller.
                    innerException = exception;
                    return (uint) INVALID_REFERENCE;
                }
            }

            /// <summary>
            /// Copies all bufferLength bytes out of the native buffer, writes them in one call and
            /// reports the full length as written.
            /// </summary>
            internal uint writeFunc (IntPtr buffer, uint bufferLength, StreamWrite streamWrite)
            {
                try
                {
                    byte[] buf = new byte[bufferLength];
                    Marshal.Copy (buffer, buf, 0, (int) bufferLength);
                    streamWrite (buf, 0, (int) bufferLength);
                    return bufferLength;
                }
                catch (Exception exception)
                {
                    innerException = exception;
                    return (uint) INVALID_REFERENCE;
                }
            }
        }

        public static void* AcquireObject (void* engine, void* obj)
        {
            void* result = voAcquireObject (engine, obj);
            // Failure is signalled by INVALID_REFERENCE, not null, so a null result is returned
            // unchanged.
            if (result == INVALID_REFERENCE)
                GetError (engine);
            return result;
        }

        public static void ReleaseObject (void* engine, void* obj)
        {
            bool status = voReleaseObject (engine, obj);
            // False from voReleaseObject is the failure sign.
            if (!status)
                GetError (engine);
        }

        /// <summary>
        /// Same tri-state mapping as Implements: 1 gives true.
        /// </summary>
        public static bool IsSame (void* engine, void* obj1, void* obj2)
        {
            int error = voIsSame (engine, obj1, obj2);
            if (error == -1)
                GetError (engine);
            return (error == 1);
        }

        public static int GetType (void* engine, void* obj)
        {
            int result = voGetType (engine, obj);
            // -1 is the failure sign; any other value is returned as the type code.
            if (result == -1)
                GetError (engine);
            return result;
        }

        /// <summary>
        /// Works like GetTypeProperty, but for a single object rather than a type.
        /// </summary>
        public static void GetProperty (void* engine, void* obj, int property, void* address, uint size)
        {
            bool status = voGetProperty (engine, obj, property, address, size);
            if (!status)
                GetError (engine);
        }

        public static void SetProperty (void* engine, void* obj, int property, void* address, uint size)
        {
            bool status = voSetProperty (engine, obj, property, address, size);
            if (!status)
                GetError (engine);
        }

        [DllImport ("GardeTixEngine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool voIsAuthorized (void* engine, int arg1, int arg2);

        /// <summary>
        /// Returns the native export's result directly, with no error check.
        /// </summary>
        public static void* GetFunctionPointerForDelegate (Delegate d)
        {
            return voDelegateToFunctionPointer (d);
        }

        /// <summary>
        /// Returns the raw native answer; no error code is read when it is false.
        /// </summary>
        public static bool IsAuthorized (void* engine, int arg1, int arg2)
        {
            return voIsAuthorized (engine, arg1, arg2);
        }

        /// <summary>
        /// Frees the preloaded module from its finalizer, which can run only after the static
        /// unloader field no longer reaches it.
        /// </summary>
        sealed class LibraryUnloader
        {
            void* handle;

            internal LibraryUnloader (void* handle)
            {
                this.handle = handle;
            }

            ~LibraryUnloader ()
            {
                // The static constructor throws before it creates an unloader for a null handle.
                if (handle != null)
                    FreeLibrary (handle);
            }
        }

        /// <summary>
        /// Windows loader functions used to preload the native module by path and to release it.
        /// </summary>
        [DllImport ("kernel32", CharSet = CharSet.Ansi)]
        private static extern void* LoadLibrary (
            [MarshalAs (UnmanagedType.LPStr)] String dllname);

        [DllImport ("kernel32")]
        private static extern void* FreeLibrary (void* handle);

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private Library ()
        {
        }

        static Library ()
        {
            // Calling the empty Initialize forces ServiceInitializer's static constructor to run,
            // and that constructor registers the error-code-to-exception mappings GetError relies
            // on.
            ServiceInitializer.Initialize ();
            // An optional per-user registry key says where to load the native module from; without
            // the key nothing is preloaded and DllImport finds the module by name alone.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey ("Software\\Vision Objects\\GardeTix Engine\\Library");
            if (key != null)
            {
                // The Path value defaults to the plain module name when it is absent. Loading the
                // module here first lets later DllImport calls for GardeTixEngine bind to the
                // already loaded module.
                void* handle = LoadLibrary ((string) key.GetValue ("Path", "GardeTixEngine"));
                if (handle == null)
                    throw new DllNotFoundException ("unable to find the native GardeTixEngine library");
                // Stored in a static field so the module stays loaded for the life of the class.
                Library.unloader = new LibraryUnloader (handle);
                key.Close ();
            }
        }
    }
}
