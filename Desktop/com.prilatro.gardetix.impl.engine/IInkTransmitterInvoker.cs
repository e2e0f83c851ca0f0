/*
 * Reads coordinate values of a stroke from an engine object as float arrays. GetXValuesAsFloat and
 * GetYValuesAsFloat differ only in the method index they pass to GetValuesAsFloat. That helper
 * allocates the result, pins it and sends its address in Parameters4 through Invocation.Void under
 * IFACE.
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
public sealed unsafe partial class IInkTransmitterInvoker
{
	private const int IFACE = 165;
	/// <summary>
	/// Method indices within IFACE. GetValuesAsFloat receives IDX_getXValuesAsFloat or
	/// IDX_getYValuesAsFloat as its index.
	/// </summary>
	private const int IDX_emit = 0, IDX_getStrokeCount = 1, IDX_getPointCount = 2, IDX_getXValuesAsFloat = 3, IDX_getYValuesAsFloat = 4;

	public float[] GetXValuesAsFloat (com.prilatro.gardetix.engine.EngineObject target, int strokeIndex, int valueOffset, int valueCount)
	{
		return GetValuesAsFloat (IDX_getXValuesAsFloat, target, strokeIndex, valueOffset, valueCount);
	}

	public float[] GetYValuesAsFloat (com.prilatro.gardetix.engine.EngineObject target, int strokeIndex, int valueOffset, int valueCount)
	{
		return GetValuesAsFloat (IDX_getYValuesAsFloat, target, strokeIndex, valueOffset, valueCount);
	}

	private float[] GetValuesAsFloat (int index, EngineObject target, int strokeIndex, int valueOffset, int valueCount)
	{
		// valueCount sets the result length exactly. A count of 0 gives an empty array and a null
		// values pointer. A negative count throws OverflowException here, before any call is made.
		float[] values = new float[valueCount];
		// The array is pinned only while the call runs. After the block it may move, so its
		// address is not kept.
		fixed (float* v = values)
		{
			Parameters4 p = new Parameters4 { strokeIndex = strokeIndex, valueOffset = valueOffset, valueCount = valueCount, values = v };
			Invocation.Void (target, IFACE, index, &p, sizeof (Parameters4));
		}
		// Returned as it stands after the call, so any element the call did not write is still 0.
		return values;
	}

	#region Marshalling structures
	#region Parameters1
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct Parameters1
	{
		/// <summary>
		/// Adds a third pointer, receiver, after the shared engine and target slots.
		/// </summary>
		internal void* engine, target, receiver;
	}
	#endregion Parameters1

	#region Parameters2
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct Parameters2
	{
		internal void* engine, target;
	}
	#endregion Parameters2

	#region Parameters3
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct Parameters3
	{
		/// <summary>
		/// Adds a single stroke index after the shared slots.
		/// </summary>
		internal void* engine, target;
		internal int strokeIndex;
	}
	#endregion Parameters3

	#region Parameters4
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct Parameters4
	{
		/// <summary>
		/// The field order is strokeIndex, valueOffset and valueCount, then the destination
		/// pointer, and sequential layout makes that order binding.
		/// </summary>
		internal void* engine, target;
		internal int strokeIndex, valueOffset, valueCount;
		internal void* values;
	}
	#endregion Parameters4
	#endregion Marshalling structures
}
}
