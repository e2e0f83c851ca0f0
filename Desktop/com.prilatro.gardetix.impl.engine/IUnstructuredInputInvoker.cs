/*
 * Empty class deriving from IInputInvoker that serves as the common base of the float, int and
 * short unstructured invokers.
 */
#pragma warning disable 169, 219, 414
using System.Security;

using Microsoft.Win32.SafeHandles;

using com.prilatro.gardetix.interop;

using NativeError = com.prilatro.gardetix.impl.interop.NativeError;
using NativeObject = com.prilatro.gardetix.impl.interop.NativeObject;
using NativeSearchableIterator = com.prilatro.gardetix.impl.interop.NativeSearchableIterator;
using RuntimeError = com.prilatro.gardetix.@internal.runtime.RuntimeError;

namespace com.prilatro.gardetix.impl.engine
{
public class IUnstructuredInputInvoker : IInputInvoker
{
}
}
