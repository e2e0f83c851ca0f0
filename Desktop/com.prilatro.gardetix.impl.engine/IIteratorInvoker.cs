/*
 * Steps through an engine-side iterator via Invocation under IFACE. IsAtEnd returns
 * Invocation.Bool's answer, and Next advances through Invocation.Void. Unlike the other invokers,
 * this class is not sealed.
 */
#pragma warning disable 169, 219, 414
using System.Security;
using System.Runtime.InteropServices;

using Microsoft.Win32.SafeHandles;

using com.prilatro.gardetix.interop;
using com.prilatro.gardetix.engine;

using NativeError = com.prilatro.gardetix.impl.interop.NativeError;
using NativeObject = com.prilatro.gardetix.impl.interop.NativeObject;
using NativeSearchableIterator = com.prilatro.gardetix.impl.interop.NativeSearchableIterator;
using RuntimeError = com.prilatro.gardetix.@internal.runtime.RuntimeError;

namespace com.prilatro.gardetix.impl.engine
{
public unsafe class IIteratorInvoker
{
	/// <summary>
	/// Method indices within IFACE: 0 reads the end state and 1 advances.
	/// </summary>
	private const int IS_AT_END = 0, NEXT = 1;

	private const int IFACE = 150;

	public bool IsAtEnd (EngineObject target)
	{
		IsAtEndNextParameters p = new IsAtEndNextParameters ();
		return Invocation.Bool (target, IFACE, IS_AT_END, &p, sizeof (IsAtEndNextParameters));
	}

	public void Next (EngineObject target)
	{
		IsAtEndNextParameters p = new IsAtEndNextParameters ();
		Invocation.Void (target, IFACE, NEXT, &p, sizeof (IsAtEndNextParameters));
	}

	#region Marshalling structures
	#region IsAtEndNextParameters
	/// <summary>
	/// Shared by both calls, since each sends only the engine and target slots and nothing else.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct IsAtEndNextParameters
	{
		internal void* engine, target;
	}
	#endregion IsAtEndNextParameters
	#endregion Marshalling structures
}
}
