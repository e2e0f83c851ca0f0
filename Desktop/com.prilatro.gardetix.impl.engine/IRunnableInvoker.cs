/*
 * Starts an engine object's run method through Invocation, supplying a progress callback, and
 * keeps that callback alive for the whole call.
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
public sealed unsafe class IRunnableInvoker
{
	private const
	int RUN = 0;

	private const int IFACE = 164;

	public void Run (EngineObject target, Progress progress)
	{
		// Invocation.Callback turns progress into the pointer stored in the struct. The param
		// field is left at its default.
		RunParameters p = new RunParameters { progress = Invocation.Callback (progress) };
		Invocation.Void (target, IFACE, RUN, &p, sizeof (RunParameters));
		// Keeps progress reachable until Invocation.Void has returned, so the garbage collector
		// cannot reclaim it while the call holding its derived pointer is still running.
		System.GC.KeepAlive (progress);
	}

	#region Marshalling structures
	#region RunParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct RunParameters
	{
		internal void* engine, target;
		internal void* progress, param;
	}
	#endregion RunParameters
	#endregion Marshalling structures
}
}
