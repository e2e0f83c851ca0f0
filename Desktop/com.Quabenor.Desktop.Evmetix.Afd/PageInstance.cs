using System.Collections.Generic;
using System.Drawing;
using com.Quabenor.Desktop.API.Notebooks;

namespace com.Quabenor.Desktop.Evmetix.Afd
{
    using Wrappers;

    /// <summary>A page of an Evmetix document with the strokes written on it.</summary>
    internal class PageInstance
    {
        public int PageNumber { get; private set; }

        public ulong PageAddress { get; private set; }

        public List<Stroke> Strokes { get; private set; }

        public PageInstance(AFDPageInstancePtr pageInstancePtr, AFDPageTemplatePtr pageTemplatePtr)
        {
            PageNumber = AFDPageTemplate.getPageNbr(pageTemplatePtr);
            PageAddress = AFDPageInstance.getPageAddress(pageInstancePtr);
            Strokes = new List<Stroke>();

            AFDAreaCollectionPtr strokes = AFDPageInstance.loadStrokes(pageInstancePtr, 0);
            AFDShapeIteratorPtr shapeIt = AFDAreaCollection.iteratorCreate(strokes);
            try
            {
                while (!AFDAreaCollection.iteratorEnd(shapeIt))
                {
                    ulong time = 0;
                    AFDShapePtr shape = (AFDShapePtr)(System.IntPtr)AFDAreaCollection.iteratorGetNextStroke(shapeIt, ref time);
                    Stroke stroke = new Stroke();
                    stroke.Points = new Point[AFDShape.getNbrVertices(shape)];
                    ushort delay = 0;
                    for (int i = 0; i < stroke.Points.Length; i++)
                    {
                        int x = 0, y = 0;
                        short force = 0;
                        AFDShape.getXYFD(shape, i, ref x, ref y, ref force, ref delay);
                        stroke.Points[i] = new Point(x, y);
                    }
                    // the last point's time since the stroke began ends the stroke
                    stroke.StartTime = time;
                    stroke.EndTime = time + delay;
                    Strokes.Add(stroke);
                }
            }
            finally
            {
                AFDAreaCollection.iteratorDestroy(ref shapeIt);
                AFDAreaCollection.destroy(ref strokes);
            }
        }
    }
}
