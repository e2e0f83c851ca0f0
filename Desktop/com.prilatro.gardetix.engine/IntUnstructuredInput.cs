 /*
  * Integer-coordinate unstructured input. Create obtains a native object under the engine's
  * handle, and each guide and stroke member forwards this instance and its arguments to a static
  * invoker. It has the same guide and stroke overloads as IntStructuredInput but no strokeOrder
  * variants, and it inherits only Clear and Clone behaviour through UnstructuredInput and Input.
  */
 using System;

namespace com.prilatro.gardetix.engine
{
public sealed class IntUnstructuredInput : UnstructuredInput, IIntUnstructuredInput
{
public static unsafe IntUnstructuredInput Create(Engine engine)
{
// A null engine fails with NullReferenceException instead of reaching the native call.
if (engine == null)
{
throw new System.NullReferenceException("invalid parent engine: null is not allowed");
}
return new IntUnstructuredInput(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, 105));
}
/// <summary>
/// Kept for compatibility; the Obsolete message says the value has no effect on recognition.
/// </summary>
[Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
public void SetCoordinateResolution(int resolution)
{
iIntUnstructuredInputInvoker.SetCoordinateResolution(this, resolution);
}
public void SetGuideBox(int x, int y, int width, int height)
{
iIntUnstructuredInputInvoker.SetGuideBox(this, x, y, width, height);
}
public void SetGuideLines(int baseline)
{
iIntUnstructuredInputInvoker.SetGuideLines(this, baseline);
}
public void SetGuideLines(int baseline, int toMidline)
{
iIntUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
}
public void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender)
{
iIntUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
}
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap)
{
iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
}
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline)
{
iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
}
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender)
{
iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
}
/// <summary>
/// The three callbacks are handed to the invoker unchanged.
/// </summary>
public void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY)
{
iIntUnstructuredInputInvoker.AddStroke(this, getPointCount, getIntX, getIntY);
}
public void AddStroke(IIntStroke stroke)
{
iIntUnstructuredInputInvoker.AddStroke(this, stroke);
}
public void AddStroke(int[] x, int[] y)
{
iIntUnstructuredInputInvoker.AddStroke(this, x, y);
}
public void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count)
{
iIntUnstructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
}
/// <summary>
/// Offsets, strides and count are passed along as given, without checks in this method.
/// </summary>
public void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count)
{
iIntUnstructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
}
/// <summary>
/// Hides the inherited Clone and casts the copy back to IntUnstructuredInput.
/// </summary>
public new IntUnstructuredInput Clone()
{
return (IntUnstructuredInput)base.Clone();
}
internal unsafe IntUnstructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
private static readonly com.prilatro.gardetix.impl.engine.IIntUnstructuredInputInvoker iIntUnstructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IIntUnstructuredInputInvoker();
}
}
