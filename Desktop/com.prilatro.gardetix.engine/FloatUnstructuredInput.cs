 /*
  * Float-coordinate input for the unstructured path. Create obtains a native object under the
  * engine's handle, and the guide and stroke members forward this instance and their arguments to
  * one invoker shared by all instances. It offers the same guide box, guide line and stroke
  * overloads as the structured float class but no strokeOrder variants, and it gets Clear from
  * Input.
  */
 using System;

namespace com.prilatro.gardetix.engine
{
public sealed class FloatUnstructuredInput : UnstructuredInput, IFloatUnstructuredInput
{
public static unsafe FloatUnstructuredInput Create(Engine engine)
{
// A null engine fails with NullReferenceException instead of reaching the native CreateObject
// call.
if (engine == null)
{
throw new System.NullReferenceException("invalid parent engine: null is not allowed");
}
return new FloatUnstructuredInput(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, 104));
}
/// <summary>
/// Retained for compatibility; its Obsolete message says the resolution has no effect on
/// recognition.
/// </summary>
[Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
public void SetCoordinateResolution(float resolution)
{
iFloatUnstructuredInputInvoker.SetCoordinateResolution(this, resolution);
}
public void SetGuideBox(float x, float y, float width, float height)
{
iFloatUnstructuredInputInvoker.SetGuideBox(this, x, y, width, height);
}
public void SetGuideLines(float baseline)
{
iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline);
}
public void SetGuideLines(float baseline, float toMidline)
{
iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
}
public void SetGuideLines(float baseline, float toMidline, float toAscender, float toDescender)
{
iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
}
/// <summary>
/// Forwards count, firstBaseline and gap as given; the longer overloads below add midline, ascender
/// and descender distances.
/// </summary>
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap)
{
iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
}
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline)
{
iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
}
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
{
iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
}
public void AddStroke(IFloatStroke stroke)
{
iFloatUnstructuredInputInvoker.AddStroke(this, stroke);
}
/// <summary>
/// Callback form: the three delegates go to the invoker unchanged, so they must stay valid for
/// whatever the invoker does with them.
/// </summary>
public void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY)
{
iFloatUnstructuredInputInvoker.AddStroke(this, getPointCount, getFloatX, getFloatY);
}
public void AddStroke(float[] x, float[] y)
{
iFloatUnstructuredInputInvoker.AddStroke(this, x, y);
}
public void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count)
{
iFloatUnstructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
}
/// <summary>
/// Offsets, strides and count go to the invoker as given, and nothing is validated in this method.
/// </summary>
public void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
{
iFloatUnstructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
}
/// <summary>
/// Hides the base Clone and casts the copy back to this type.
/// </summary>
public new FloatUnstructuredInput Clone()
{
return (FloatUnstructuredInput)base.Clone();
}
internal unsafe FloatUnstructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
private static readonly com.prilatro.gardetix.impl.engine.IFloatUnstructuredInputInvoker iFloatUnstructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IFloatUnstructuredInputInvoker();
}
}
