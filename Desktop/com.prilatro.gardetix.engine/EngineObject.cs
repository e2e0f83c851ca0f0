using System;
using System.IO;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public abstract unsafe class EngineObject : IEngineObject
    {
        private readonly Engine engine;
        private void* reference;

        static EngineObject()
        {
            com.prilatro.gardetix.impl.inksearch.ServiceInitializer.Initialize();
        }

        public static EngineObject Load(Engine engine, string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return EngineObjectFactory.Create(engine, Library.LoadObject(engine.NativeReference, stream));
            }
        }

        public Engine Engine
        {
            get { return engine; }
        }

        public void* NativeReference
        {
            get
            {
                CheckDisposed();
                return reference;
            }
        }

        public EngineObject Clone()
        {
            return EngineObjectFactory.Create(engine, Library.AcquireObject(engine.NativeReference, NativeReference));
        }

        public void Dispose()
        {
            if (reference != null)
            {
                Library.ReleaseObject(engine.NativeReference, reference);
                reference = null;
            }
        }

        protected void CheckDisposed()
        {
            if (reference == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected EngineObject(Engine engine, void* reference)
        {
            this.engine = engine;
            this.reference = reference;
        }
    }

    public abstract class Iterator : EngineObject
    {
        private static readonly IIteratorInvoker iIteratorInvoker = new IIteratorInvoker();

        public bool AtEnd
        {
            get { return iIteratorInvoker.IsAtEnd(this); }
        }

        public void Next()
        {
            iIteratorInvoker.Next(this);
        }

        internal unsafe Iterator(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
