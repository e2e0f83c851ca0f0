// The interop helpers that the generated invokers name in their using lines (they use nothing from them).
namespace com.prilatro.gardetix.interop
{
}

namespace com.prilatro.gardetix.impl.interop
{
    internal static class NativeError { }
    internal static class NativeObject { }
    internal static class NativeSearchableIterator { }
}

namespace com.prilatro.gardetix.@internal.runtime
{
    internal static class RuntimeError { }
}
