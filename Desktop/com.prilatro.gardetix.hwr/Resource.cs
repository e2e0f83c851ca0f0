using System;
using System.Text.RegularExpressions;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public abstract class Resource : EngineObject
    {
        private static readonly Regex REGEX = new Regex("^[a-zA-Z0-9_\\+\\/\\-\\.]*$");

        /// <summary>
        /// Default maximum number of user attaching this resource
        /// </summary>
        public const int DEFAULT_USER_LIMIT = 128;

        static Resource()
        {
            com.prilatro.gardetix.impl.hwr.ServiceInitializer.Initialize();
        }

        /// <summary>
        /// Reset the user limit property to its default value
        /// </summary>
        /// <param name="engine">the parent engine</param>
        /// <exception cref="System.NullReferenceException">If <code>engine</code> is null</exception>
        public static unsafe void ResetUserLimit(Engine engine)
        {
            if ((object)engine == null)
            {
                throw new NullReferenceException("invald engine: null is not allowed");
            }

            Library.SetTypeProperty(engine.NativeReference, 307, 0, null, 4);
        }

        public new Resource Clone()
        {
            return (Resource) base.Clone();
        }

        public unsafe Resource(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
