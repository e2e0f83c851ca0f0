using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed unsafe class Engine : IDisposable
    {
        private void* reference;

        public static Engine Create(uint major, uint minor, sbyte[] certificate)
        {
            return new Engine(Library.CreateEngine((major << 24) | (minor << 16), certificate));
        }

        public void* NativeReference
        {
            get { return reference; }
        }

        public void Dispose()
        {
            if (reference != null)
            {
                Library.DestroyEngine(reference);
                reference = null;
            }
        }

        private Engine(void* reference)
        {
            this.reference = reference;
        }
    }
}
