/*
 * Forwards structured float input settings and strokes to an engine object, one Invocation.Void
 * call per operation. Each public method fills a sequential parameter struct on its own stack
 * frame and passes the struct's address and size, together with IFACE and a method index. Every
 * struct begins with engine and target pointer slots, which these methods leave at their defaults,
 * followed by the values for that method. All AddStroke overloads funnel into the nine-argument
 * form, which pins the coordinate arrays and picks ADD_STROKE or ADD_STROKE_2 depending on whether
 * a stroke order was supplied.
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
public sealed unsafe class IFloatStructuredInputInvoker : IStructuredInputInvoker
{
	/// <summary>
	/// Method indices within IFACE. Each overload sends exactly one of these, so a wrong value
	/// routes the same bytes to a different method. The guide-line overloads take consecutive
	/// numbers according to how many values they send, and ADD_STROKE_2 is the variant that also
	/// carries a stroke order.
	/// </summary>
	private const
	int SET_COORDINATE_RESOLUTION = 5, SET_GUIDE_BOX = 6, SET_GUIDE_LINES_1 = 7, SET_GUIDE_LINES_2 = 8, SET_GUIDE_LINES_3 = 9, SET_MULTIPLE_GUIDE_LINES_1 = 10, SET_MULTIPLE_GUIDE_LINES_2 = 11, SET_MULTIPLE_GUIDE_LINES_3 = 12, ADD_STROKE = 13, ADD_STROKE_2 = 14;

	/// <summary>
	/// Interface number sent with every call in this class, alongside the method index.
	/// </summary>
	private const int IFACE = 160;

	public void SetCoordinateResolution (EngineObject target, float resolution)
	{
		// Only resolution is assigned here. The struct is a local, so its address stays valid only
		// while Invocation.Void runs.
		SetCoordinateResolutionParameters p = new SetCoordinateResolutionParameters { resolution = resolution };
		Invocation.Void (target, IFACE, SET_COORDINATE_RESOLUTION, &p, sizeof (SetCoordinateResolutionParameters));
	}

	public void SetGuideBox (EngineObject target, float x, float y, float width, float height)
	{
		SetGuideBoxParameters p = new SetGuideBoxParameters { x = x, y = y, width = width, height = height };
		Invocation.Void (target, IFACE, SET_GUIDE_BOX, &p, sizeof (SetGuideBoxParameters));
	}

	/// <summary>
	/// The three SetGuideLines overloads differ only in how many measurements they send. Baseline
	/// alone uses index 7, baseline plus toMidline uses 8, and all four values use 9, each with a
	/// struct sized to match.
	/// </summary>
	public void SetGuideLines (EngineObject target, float baseline)
	{
		SetGuideLines1Parameters p = new SetGuideLines1Parameters { baseline = baseline };
		Invocation.Void (target, IFACE, SET_GUIDE_LINES_1, &p, sizeof (SetGuideLines1Parameters));
	}

	public void SetGuideLines (EngineObject target, float baseline, float toMidline)
	{
		SetGuideLines2Parameters p = new SetGuideLines2Parameters { baseline = baseline, toMidline = toMidline };
		Invocation.Void (target, IFACE, SET_GUIDE_LINES_2, &p, sizeof (SetGuideLines2Parameters));
	}

	public void SetGuideLines (EngineObject target, float baseline, float toMidline, float toAscender, float toDescender)
	{
		SetGuideLines3Parameters p = new SetGuideLines3Parameters { baseline = baseline, toMidline = toMidline, toAscender = toAscender, toDescender = toDescender };
		Invocation.Void (target, IFACE, SET_GUIDE_LINES_3, &p, sizeof (SetGuideLines3Parameters));
	}

	/// <summary>
	/// Same scheme for a repeated set of lines. count, firstBaseline and gap are always sent; the
	/// longer overloads append toMidline, then toAscender and toDescender, under indices 11 and 12.
	/// </summary>
	public void SetMultipleGuideLines (EngineObject target, uint count, float firstBaseline, float gap)
	{
		SetMultipleGuideLines1Parameters p = new SetMultipleGuideLines1Parameters { count = count, firstBaseline = firstBaseline, gap = gap };
		Invocation.Void (target, IFACE, SET_MULTIPLE_GUIDE_LINES_1, &p, sizeof (SetMultipleGuideLines1Parameters));
	}

	public void SetMultipleGuideLines (EngineObject target, uint count, float firstBaseline, float gap, float toMidline)
	{
		SetMultipleGuideLines2Parameters p = new SetMultipleGuideLines2Parameters { count = count, firstBaseline = firstBaseline, gap = gap, toMidline = toMidline };
		Invocation.Void (target, IFACE, SET_MULTIPLE_GUIDE_LINES_2, &p, sizeof (SetMultipleGuideLines2Parameters));
	}

	public void SetMultipleGuideLines (EngineObject target, uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
	{
		SetMultipleGuideLines3Parameters p = new SetMultipleGuideLines3Parameters { count = count, firstBaseline = firstBaseline, gap = gap, toMidline = toMidline, toAscender = toAscender, toDescender = toDescender };
		Invocation.Void (target, IFACE, SET_MULTIPLE_GUIDE_LINES_3, &p, sizeof (SetMultipleGuideLines3Parameters));
	}

	/// <summary>
	/// Adapts an IFloatStroke to the callback form. PointCount is cast to uint, and each uint index
	/// is cast back to int for GetX and GetY. Passing no order leads to ADD_STROKE, while the
	/// overload below passes strokeOrder and so leads to ADD_STROKE_2.
	/// </summary>
	public void AddStroke (EngineObject target, IFloatStroke stroke)
	{
		AddStroke (target, () => (uint) stroke.PointCount, i => stroke.GetX ((int) i), i => stroke.GetY ((int) i), null);
	}

	public void AddStroke (EngineObject target, IFloatStroke stroke, int strokeOrder)
	{
		AddStroke (target, () => (uint) stroke.PointCount, i => stroke.GetX ((int) i), i => stroke.GetY ((int) i), strokeOrder);
	}

	public void AddStroke (EngineObject target, GetPointCount getPointCount, GetFloatX getX, GetFloatY getY)
	{
		AddStroke (target, getPointCount, getX, getY, null);
	}

	/// <summary>
	/// Copies the points into two fresh arrays. getPointCount is called once, then getX(i) and
	/// getY(i) are called alternately for i = 0, 1, and so on. A count of 3 fills x[0..2] and
	/// y[0..2] and forwards offset 0, stride 1, count 3. A count of 0 forwards empty arrays and
	/// pointCount 0.
	/// </summary>
	public void AddStroke (EngineObject target, GetPointCount getPointCount, GetFloatX getX, GetFloatY getY, int? strokeOrder)
	{
		float[] x = new float[getPointCount ()], y = new float[x.Length];
		for (uint i = 0; i < x.Length; i++)
		{
			x[i] = getX (i);
			y[i] = getY (i);
		}
		AddStroke (target, x, 0, 1, y, 0, 1, (uint) x.Length, strokeOrder);
	}

	/// <summary>
	/// The count is taken from x.Length, so y must hold at least as many elements as x.
	/// </summary>
	public void AddStroke (EngineObject target, float[] x, float[] y)
	{
		AddStroke (target, x, 0, 1, y, 0, 1, (uint) x.Length, null);
	}

	public void AddStroke (EngineObject target, float[] x, uint xOffset, float[] y, uint yOffset, uint count)
	{
		AddStroke (target, x, xOffset, 1, y, yOffset, 1, count, null);
	}

	public void AddStroke (EngineObject target, float[] x, float[] y, int strokeOrder)
	{
		AddStroke (target, x, 0, 1, y, 0, 1, (uint) x.Length, strokeOrder);
	}

	public void AddStroke (EngineObject target, float[] x, uint xOffset, float[] y, uint yOffset, uint count, int strokeOrder)
	{
		AddStroke (target, x, xOffset, 1, y, yOffset, 1, count, strokeOrder);
	}

	public void AddStroke (EngineObject target, float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
	{
		AddStroke (target, x, xOffset, xStride, y, yOffset, yStride, count, null);
	}

	/// <summary>
	/// Describes the stroke to the engine with raw pointers. For x, callers must keep xOffset +
	/// (count - 1) * xStride inside the array, and the same holds for y, because the values are
	/// passed on without a range check. Passing one array as both x and y, with offsets 0 and 1 and
	/// both strides 2, reads interleaved pairs x0, y0, x1, y1.
	/// </summary>
	public void AddStroke (EngineObject target, float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count, int? strokeOrder)
	{
		// The arrays are pinned only inside this block, so the call must happen here. Once the
		// block ends the garbage collector may move them. By C# rules, an empty array yields a
		// null pointer.
		fixed (float* px = x, py = y)
		{
			if (strokeOrder == null)
			{
				// The offset is added in elements through pointer arithmetic, while the stride is
				// converted to bytes. For example, xOffset 3 moves px forward by 12 bytes, and
				// xStride 2 gives an xByteStride of 8.
				AddStrokeParameters p = new AddStrokeParameters { x = px + xOffset, xByteStride = xStride * (uint) sizeof (float), y = py + yOffset, yByteStride = yStride * (uint) sizeof (float), pointCount = count };
				Invocation.Void (target, IFACE, ADD_STROKE, &p, sizeof (AddStrokeParameters));
			}
			else
			{
				AddStroke2Parameters p = new AddStroke2Parameters { x = px + xOffset, xByteStride = xStride * (uint) sizeof (float), y = py + yOffset, yByteStride = yStride * (uint) sizeof (float), pointCount = count, strokeOrder = strokeOrder.Value };
				Invocation.Void (target, IFACE, ADD_STROKE_2, &p, sizeof (AddStroke2Parameters));
			}
		}
	}

	#region Marshalling structures
	#region SetCoordinateResolutionParameters
	/// <summary>
	/// Sequential layout keeps the fields in declared order, so each struct's shape is the contract
	/// with the receiving side. Reordering, retyping or inserting a field shifts every later
	/// offset.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetCoordinateResolutionParameters
	{
		internal void* engine, target;
		internal float resolution;
	}
	#endregion SetCoordinateResolutionParameters

	#region SetGuideBoxParameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideBoxParameters
	{
		internal void* engine, target;
		internal float x, y, width, height;
	}
	#endregion SetGuideBoxParameters

	#region SetGuideLines1Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines1Parameters
	{
		internal void* engine, target;
		internal float baseline;
	}
	#endregion SetGuideLines1Parameters

	#region SetGuideLines2Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines2Parameters
	{
		internal void* engine, target;
		internal float baseline, toMidline;
	}
	#endregion SetGuideLines2Parameters

	#region SetGuideLines3Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetGuideLines3Parameters
	{
		internal void* engine, target;
		internal float baseline, toMidline, toAscender, toDescender;
	}
	#endregion SetGuideLines3Parameters

	#region SetMultipleGuideLines1Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines1Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal float firstBaseline, gap;
	}
	#endregion SetMultipleGuideLines1Parameters

	#region SetMultipleGuideLines2Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines2Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal float firstBaseline, gap, toMidline;
	}
	#endregion SetMultipleGuideLines2Parameters

	#region SetMultipleGuideLines3Parameters
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct SetMultipleGuideLines3Parameters
	{
		internal void* engine, target;
		internal uint count;
		internal float firstBaseline, gap, toMidline, toAscender, toDescender;
	}
	#endregion SetMultipleGuideLines3Parameters

	#region AddStrokeParameters
	/// <summary>
	/// Each coordinate pointer is paired with its byte stride, followed by the number of points to
	/// read.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct AddStrokeParameters
	{
		internal void* engine, target;
		internal float* x; internal uint xByteStride;
		internal float* y; internal uint yByteStride;
		internal uint pointCount;
	}
	#endregion AddStrokeParameters

	#region AddStroke2Parameters
	/// <summary>
	/// Matches AddStrokeParameters with strokeOrder appended last. The shared fields keep their
	/// offsets, and only the size passed to Invocation.Void grows.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	private unsafe struct AddStroke2Parameters
	{
		internal void* engine, target;
		internal float* x; internal uint xByteStride;
		internal float* y; internal uint yByteStride;
		internal uint pointCount;
		internal int strokeOrder;
	}
	#endregion AddStroke2Parameters
	#endregion Marshalling structures
}
}
