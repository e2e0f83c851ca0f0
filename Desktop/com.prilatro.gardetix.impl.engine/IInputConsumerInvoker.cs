/*
 * Passes three consumer operations to an engine object through Invocation: clearing it, attaching
 * an input source, and reading that source back. Each call places its arguments in a sequential
 * struct that starts with engine and target slots. It then sends the struct's address and size
 * with IFACE and a method index. GetSource goes through Invocation.Object and casts the result to
 * IInput.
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
public sealed unsafe class IInputConsumerInvoker
{
	private const
	int CLEAR = 0, SET_SOURCE = 1, GET_SOURCE = 2;

	private const int IFACE = 163;

	public void Clear (EngineObject target, bool keepMemory)
	{
		// The flag is sent as one byte, 1 for true and 0 for false, matching the byte field in
		// ClearParameters.
		ClearParameters p = new ClearParameters { keepMemory = (byte) (keepMemory ? 1 : 0) };
		Invocation.Void (target, IFACE, CLEAR, &p, sizeof (ClearParameters));
	}

	public void SetSource (EngineObject target, IInput source)
	{
		// A null source is sent as a null pointer. Otherwise the source's NativeReference is sent.
		SetSourceParameters p = new SetSourceParameters { source = source == null ? null : source.NativeReference };
		Invocation.Void (target, IFACE, SET_SOURCE, &p, sizeof (SetSourceParameters));
	}

	public IInput GetSource (EngineObject target)
	{
		GetSourceParameters p = new GetSourceParameters ();
		// The cast is a reference cast. A null result stays null, and an object that is not an
		// IInput throws InvalidCastException.
		return (IInput) Invocation.Object (target, IFACE, GET_SOURCE, &p, sizeof (GetSourceParameters));
	}

	#region Marshalling structures
	#region ClearParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct ClearParameters
	{
		internal void* engine, target;
		internal byte keepMemory;
	}
	#endregion ClearParameters

	#region SetSourceParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetSourceParameters
	{
		internal void* engine, target;
		internal void* source;
	}
	#endregion SetSourceParameters

	#region GetSourceParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct GetSourceParameters
	{
		internal void* engine, target;
	}
	#endregion GetSourceParameters
	#endregion Marshalling structures
}
}
