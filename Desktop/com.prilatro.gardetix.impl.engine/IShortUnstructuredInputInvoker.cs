/*
 * Declares the method indices and marshalling structs for unstructured input with short
 * coordinates. The indices run from 1 to 9 and include no stroke-order variant. Resolution, guide
 * box and guide-line values are ints, and stroke coordinates are referenced through short pointers
 * with byte strides. Each struct opens with engine and target pointer slots in sequential layout.
 */
#pragma warning disable 169, 219, 414
using System.Security;
using System.Runtime.InteropServices;

using Microsoft.Win32.SafeHandles;

using com.prilatro.gardetix.interop;

using NativeError = com.prilatro.gardetix.impl.interop.NativeError;
using NativeObject = com.prilatro.gardetix.impl.interop.NativeObject;
using NativeSearchableIterator = com.prilatro.gardetix.impl.interop.NativeSearchableIterator;
using RuntimeError = com.prilatro.gardetix.@internal.runtime.RuntimeError;

namespace com.prilatro.gardetix.impl.engine
{
public sealed class IShortUnstructuredInputInvoker : IUnstructuredInputInvoker
{
	/// <summary>
	/// Method indices for this interface. ADD_STROKE is the last index, and there is no variant
	/// that carries a stroke order.
	/// </summary>
	private const
	int SET_COORDINATE_RESOLUTION = 1, SET_GUIDE_BOX = 2, SET_GUIDE_LINES_1 = 3, SET_GUIDE_LINES_2 = 4, SET_GUIDE_LINES_3 = 5, SET_MULTIPLE_GUIDE_LINES_1 = 6, SET_MULTIPLE_GUIDE_LINES_2 = 7, SET_MULTIPLE_GUIDE_LINES_3 = 8, ADD_STROKE = 9;

	#region Marshalling structures
	#region SetCoordinateResolutionParameters
	/// <summary>
	/// Declared order is the layout the receiver reads, so fields must not be reordered. Resolution
	/// is an int.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetCoordinateResolutionParameters
	{
		internal void* engine, target;
		internal int resolution;
	}
	#endregion SetCoordinateResolutionParameters

	#region SetGuideBoxParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideBoxParameters
	{
		internal void* engine, target;
		internal int x, y, width, height;
	}
	#endregion SetGuideBoxParameters

	#region SetGuideLines1Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines1Parameters
	{
		internal void* engine, target;
		internal int baseline;
	}
	#endregion SetGuideLines1Parameters

	#region SetGuideLines2Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines2Parameters
	{
		internal void* engine, target;
		internal int baseline, toMidline;
	}
	#endregion SetGuideLines2Parameters

	#region SetGuideLines3Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines3Parameters
	{
		internal void* engine, target;
		internal int baseline, toMidline, toAscender, toDescender;
	}
	#endregion SetGuideLines3Parameters

	#region SetMultipleGuideLines1Parameters
	/// <summary>
	/// count precedes the int measurements, and the longer variants only append fields after them.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines1Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal int firstBaseline, gap;
	}
	#endregion SetMultipleGuideLines1Parameters

	#region SetMultipleGuideLines2Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines2Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal int firstBaseline, gap, toMidline;
	}
	#endregion SetMultipleGuideLines2Parameters

	#region SetMultipleGuideLines3Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines3Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal int firstBaseline, gap, toMidline, toAscender, toDescender;
	}
	#endregion SetMultipleGuideLines3Parameters

	#region AddStrokeParameters
	/// <summary>
	/// short pointers paired with byte strides, so a stride of one element is 2 bytes. The point
	/// count follows last.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct AddStrokeParameters
	{
		internal void* engine, target;
		internal short* x; internal uint xByteStride;
		internal short* y; internal uint yByteStride;
		internal uint pointCount;
	}
	#endregion AddStrokeParameters
	#endregion Marshalling structures
}
}
