using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;
using com.prilatro.gardetix.impl.inksearch;
using ServiceInitializer = com.prilatro.gardetix.impl.inksearch.ServiceInitializer;

// The engine's ink-search extension: a StringQuery and per-page Index resources attached to a Finder, whose result lists the occurrences.
// Its native type, interface and property ids are those of ServiceInitializer below (the extension's header is not in the tree).
namespace com.prilatro.gardetix.inksearch
{
    public sealed class Index : EngineObject
    {
        internal unsafe Index(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }

    public sealed class StringQuery : EngineObject
    {
        public static unsafe StringQuery Create(Engine engine, string query, bool matchCase, bool ignoreAccents, bool useWildcards)
        {
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            byte[] text = Invocation.Text(query);
            fixed (byte* bytes = text) {
                voString str = new voString { bytes = bytes, byteCount = text.Length };
                voStringQueryInitializer initializer = new voStringQueryInitializer { str = &str, matchCase = (byte)(matchCase ? 1 : 0), ignoreAccents = (byte)(ignoreAccents ? 1 : 0), useWildcards = (byte)(useWildcards ? 1 : 0) };
                return new StringQuery(engine, Library.CreateObject(engine.NativeReference, ServiceInitializer.STRING_QUERY, &initializer, (uint)sizeof(voStringQueryInitializer)));
            }
        }

        internal unsafe StringQuery(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }

    public sealed class Finder : EngineObject
    {
        private static readonly IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();
        private static readonly IRunnableInvoker iRunnableInvoker = new IRunnableInvoker();
        private static readonly IFindResultProviderInvoker iFindResultProviderInvoker = new IFindResultProviderInvoker();

        public static unsafe Finder Create(Engine engine)
        {
            if (engine == null) {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            return new Finder(engine, Library.CreateObject(engine.NativeReference, ServiceInitializer.FINDER));
        }

        public void Attach(EngineObject obj)
        {
            iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(EngineObject obj)
        {
            iAttachTargetInvoker.Detach(this, obj);
        }

        public unsafe float FindScoreThreshold
        {
            set { Library.SetProperty(Engine.NativeReference, NativeReference, ServiceInitializer.FIND_SCORE_THRESHOLD, &value, 4); }
        }

        public void Run()
        {
            iRunnableInvoker.Run(this, null);
        }

        public FindResult Result
        {
            get { return iFindResultProviderInvoker.GetResult(this); }
        }

        internal unsafe Finder(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }

    public sealed class FindResult : EngineObject
    {
        private static readonly IFindResultInvoker iFindResultInvoker = new IFindResultInvoker();

        public OccurrenceIterator Occurrences
        {
            get { return iFindResultInvoker.GetOccurrences(this); }
        }

        internal unsafe FindResult(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }

    public sealed class OccurrenceIterator : Iterator
    {
        private static readonly IOccurrenceIteratorInvoker iOccurrenceIteratorInvoker = new IOccurrenceIteratorInvoker();

        public InputRange InputRange
        {
            get
            {
                voInputRangeElement[] inputRange = iOccurrenceIteratorInvoker.GetInputRange(this);
                InputRangeElement[] elements = new InputRangeElement[inputRange.Length];
                for (int i = 0; i < elements.Length; ++i)
                {
                    InputItemLocator first = new InputItemLocator(inputRange[i].first.unitIndex, inputRange[i].first.componentIndex, inputRange[i].first.itemIndex);
                    InputItemLocator last = new InputItemLocator(inputRange[i].last.unitIndex, inputRange[i].last.componentIndex, inputRange[i].last.itemIndex);
                    elements[i] = new InputRangeElement(first, last);
                }
                return new InputRange(elements);
            }
        }

        internal unsafe OccurrenceIterator(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}

namespace com.prilatro.gardetix.impl.inksearch
{
    public sealed class ServiceInitializer
    {
        internal const int INDEX = 600, STRING_QUERY = 601, FINDER = 602, FIND_RESULT = 603, OCCURRENCE_ITERATOR = 604;
        internal const int IFIND_RESULT_PROVIDER = 650, IFIND_RESULT = 651, IOCCURRENCE_ITERATOR = 652, FIND_SCORE_THRESHOLD = 1600 << 14;

        public static void Initialize()
        {
        }

        static ServiceInitializer()
        {
            EngineObjectFactory.Register(INDEX, typeof(com.prilatro.gardetix.inksearch.Index));
            EngineObjectFactory.Register(STRING_QUERY, typeof(com.prilatro.gardetix.inksearch.StringQuery));
            EngineObjectFactory.Register(FINDER, typeof(com.prilatro.gardetix.inksearch.Finder));
            EngineObjectFactory.Register(FIND_RESULT, typeof(com.prilatro.gardetix.inksearch.FindResult));
            EngineObjectFactory.Register(OCCURRENCE_ITERATOR, typeof(com.prilatro.gardetix.inksearch.OccurrenceIterator));
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct voStringQueryInitializer
    {
        public void* charset;
        public voString* str;
        public byte matchCase, ignoreAccents, useWildcards;
    }

    public sealed unsafe class IFindResultProviderInvoker
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal void* engine, target;
        }

        public com.prilatro.gardetix.inksearch.FindResult GetResult(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return (com.prilatro.gardetix.inksearch.FindResult)Invocation.Object(target, ServiceInitializer.IFIND_RESULT_PROVIDER, 0, &p, sizeof(GetParameters));
        }
    }

    public sealed unsafe class IFindResultInvoker
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal void* engine, target;
        }

        public com.prilatro.gardetix.inksearch.OccurrenceIterator GetOccurrences(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return (com.prilatro.gardetix.inksearch.OccurrenceIterator)Invocation.Object(target, ServiceInitializer.IFIND_RESULT, 0, &p, sizeof(GetParameters));
        }
    }

    public sealed unsafe class IOccurrenceIteratorInvoker : IIteratorInvoker
    {
        private const int GET_INPUT_RANGE = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct GetInputRangeParameters
        {
            internal void* engine, target;
            internal voInputRange* range;
        }

        public voInputRangeElement[] GetInputRange(EngineObject target)
        {
            voInputRange range = new voInputRange();
            GetInputRangeParameters p = new GetInputRangeParameters { range = &range };
            return Invocation.Range(target, ServiceInitializer.IOCCURRENCE_ITERATOR, GET_INPUT_RANGE, &p, sizeof(GetInputRangeParameters), &range);
        }
    }
}
