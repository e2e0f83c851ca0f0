 /*
  * Holds floating-point ink strokes and guide geometry for structured input. Create asks the
  * native library for a new object under the engine's handle, and each setter and AddStroke
  * overload passes this instance and its arguments to the invoker. The stroke overloads differ
  * only in how points arrive (a stroke object, three callbacks, or x/y arrays with optional
  * offsets and strides) and in an optional strokeOrder. Input units and strings come from
  * StructuredInput, and Clear comes from Input.
  */
 using System;

namespace com.prilatro.gardetix.engine
{
public sealed class FloatStructuredInput : StructuredInput, IFloatStructuredInput
{
public static unsafe FloatStructuredInput Create(Engine engine)
{
// Throws NullReferenceException for a null engine before engine.NativeReference would be
// dereferenced.
if (engine == null)
{
throw new System.NullReferenceException("invalid parent engine: null is not allowed");
}
return new FloatStructuredInput(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, 108));
}
/// <summary>
/// Kept callable, but its Obsolete message states that the value no longer affects recognition.
/// </summary>
[Obsolete("Obsoleted as of 4.3.4.0, - it no longer has any influence on the recognition")]
public void SetCoordinateResolution(float resolution)
{
iFloatStructuredInputInvoker.SetCoordinateResolution(this, resolution);
}
public void SetGuideBox(float x, float y, float width, float height)
{
iFloatStructuredInputInvoker.SetGuideBox(this, x, y, width, height);
}
public void SetGuideLines(float baseline)
{
iFloatStructuredInputInvoker.SetGuideLines(this, baseline);
}
public void SetGuideLines(float baseline, float toMidline)
{
iFloatStructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
}
public void SetGuideLines(float baseline, float toMidline, float toAscender, float toDescender)
{
iFloatStructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
}
/// <summary>
/// Only forwards count, firstBaseline and gap; any line layout they describe is computed behind the
/// invoker.
/// </summary>
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap)
{
iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
}
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline)
{
iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
}
public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
{
iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
}
public void AddStroke(IFloatStroke stroke)
{
iFloatStructuredInputInvoker.AddStroke(this, stroke);
}
/// <summary>
/// Callback form: the point-count and per-point x and y delegates are handed to the invoker
/// unchanged.
/// </summary>
public void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY)
{
iFloatStructuredInputInvoker.AddStroke(this, getPointCount, getFloatX, getFloatY);
}
public void AddStroke(float[] x, float[] y)
{
iFloatStructuredInputInvoker.AddStroke(this, x, y);
}
public void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count)
{
iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
}
/// <summary>
/// Offsets, strides and count are passed on exactly as given, and this method checks no array
/// bounds.
/// </summary>
public void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
{
iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
}
/// <summary>
/// From here on each overload repeats one above with a trailing strokeOrder, which only the
/// structured input classes accept.
/// </summary>
public void AddStroke(IFloatStroke stroke, int strokeOrder)
{
iFloatStructuredInputInvoker.AddStroke(this, stroke, strokeOrder);
}
public void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY, int strokeOrder)
{
iFloatStructuredInputInvoker.AddStroke(this, getPointCount, getFloatX, getFloatY, strokeOrder);
}
public void AddStroke(float[] x, float[] y, int strokeOrder)
{
iFloatStructuredInputInvoker.AddStroke(this, x, y, strokeOrder);
}
public void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count, int strokeOrder)
{
iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count, strokeOrder);
}
public void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count, int strokeOrder)
{
iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count, strokeOrder);
}
/// <summary>
/// Hides the inherited Clone and casts the copy back to FloatStructuredInput.
/// </summary>
public new FloatStructuredInput Clone()
{
return (FloatStructuredInput)base.Clone();
}
/// <summary>
/// Unlike the other input classes, this invoker is an instance field, so each FloatStructuredInput
/// constructs its own.
/// </summary>
private readonly com.prilatro.gardetix.impl.engine.IFloatStructuredInputInvoker iFloatStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IFloatStructuredInputInvoker();
internal unsafe FloatStructuredInput(Engine engine, void* reference) : base(engine, reference)
{
}
}
}
