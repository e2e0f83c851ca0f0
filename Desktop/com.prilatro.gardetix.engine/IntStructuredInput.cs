 /*
  * Integer-coordinate version of the structured input. Create asks the native library for an
  * object under the engine's handle, and each guide and stroke member passes this instance and its
  * arguments to one static invoker. Points can come from callbacks, a stroke object, or x/y arrays
  * with optional offsets and strides, each with or without a trailing strokeOrder. Input units and
  * strings come from StructuredInput, and Clear comes from Input.
  */
 using System;

namespace com.prilatro.gardetix.engine
{
public sealed class IntStructuredInput : StructuredInput, IIntStructuredInput
{
public static unsafe IntStructuredInput Create(Engine engine)
{
// A null engine triggers an explicit NullReferenceException before any native call.
if (engine == null)
{
throw new System.NullReferenceException("invalid parent engine: null is not allowed");
}
return new IntStructuredInput(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, 109));
}
/// <summary>
/// Still forwarded, although its Obsolete message says the resolution no longer influences
/// recognition.
/// </summary>
[Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
public void SetCoordinateResolution(int resolution)
{
iIntStructuredInputInvoker.SetCoordinateResolution(this, resolution);
}
public void SetGuideBox(int x, int y, int width, int height)
{
iIntStructuredInputInvoker.SetGuideBox(this, x, y, width, height);
}
public void SetGuideLines(int baseline)
{
iIntStructuredInputInvoker.SetGuideLines(this, baseline);
}
public void SetGuideLines(int baseline, int toMidline)
{
iIntStructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
}
public void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender)
{
iIntStructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
}
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap)
{
iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
}
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline)
{
iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
}
/// <summary>
/// All six integer values are forwarded unchanged, and this method performs no range checks.
/// </summary>
public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender)
{
iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
}
/// <summary>
/// Callback form: getPointCount, getIntX and getIntY are handed to the invoker as they are.
/// </summary>
public void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY)
{
iIntStructuredInputInvoker.AddStroke(this, getPointCount, getIntX, getIntY);
}
public void AddStroke(IIntStroke stroke)
{
iIntStructuredInputInvoker.AddStroke(this, stroke);
}
public void AddStroke(int[] x, int[] y)
{
iIntStructuredInputInvoker.AddStroke(this, x, y);
}
public void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count)
{
iIntStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
}
/// <summary>
/// The strided array form forwards offsets, strides and count as given, with no bounds checking
/// here.
/// </summary>
public void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count)
{
iIntStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
}
/// <summary>
/// The stroke-order overloads mirror the ones above and add a trailing strokeOrder that the
/// unstructured classes do not offer.
/// </summary>
public void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY, int strokeOrder)
{
iIntStructuredInputInvoker.AddStroke(this, getPointCount, getIntX, getIntY, strokeOrder);
}
public void AddStroke(IIntStroke stroke, int strokeOrder)
{
iIntStructuredInputInvoker.AddStroke(this, stroke, strokeOrder);
}
public void AddStroke(int[] x, int[] y, int strokeOrder)
{
iIntStructuredInputInvoker.AddStroke(this, x, y, strokeOrder);
}
public void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count, int strokeOrder)
{
iIntStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count, strokeOrder);
}
public void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count, int strokeOrder)
{
iIntStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count, strokeOrder);
}
/// <summary>
/// Hides the base Clone and casts the copy to IntStructuredInput.
/// </summary>
public new IntStructuredInput Clone()
{
return (IntStructuredInput)base.Clone();
}
internal unsafe IntStructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
/// <summary>
/// Static, so one invoker instance serves every IntStructuredInput.
/// </summary>
private static readonly com.prilatro.gardetix.impl.engine.IIntStructuredInputInvoker iIntStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IIntStructuredInputInvoker();
}
}
