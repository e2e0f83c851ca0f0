using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace com.Quabenor.Desktop.Evmetix.Afd
{
    using Wrappers;

    /// <summary>A page template of an Evmetix document: size, crop area and background images.</summary>
    internal class PageTemplate
    {
        public int PageNumber { get; private set; }

        public bool HasPattern { get; private set; }

        public string BasePath { get; private set; }

        public SizeF PageSize { get; private set; }

        /// <summary>The bounds of the umbrella area (feature level 0), null if the template has none.</summary>
        public RectangleF? CropArea { get; private set; }

        public List<string> Images { get; private set; }

        public PageTemplate(AFDPageTemplatePtr pageTemplatePtr)
        {
            PageNumber = AFDPageTemplate.getPageNbr(pageTemplatePtr);
            HasPattern = AFDPageTemplate.hasPattern(pageTemplatePtr);
            PageSize = new SizeF(AFDPageTemplate.getWidth(pageTemplatePtr), AFDPageTemplate.getHeight(pageTemplatePtr));
            StringBuilder basePath = new StringBuilder(255);
            AFDPageTemplate.getBasePath(pageTemplatePtr, basePath, basePath.Capacity);
            BasePath = basePath.ToString();

            AFDAreaCollectionPtr areas = AFDPageTemplate.loadAreaCollection(pageTemplatePtr);
            AFDShapeIteratorPtr shapeIt = AFDAreaCollection.iteratorCreate(areas);
            try
            {
                while (CropArea == null && !AFDAreaCollection.iteratorEnd(shapeIt))
                {
                    ulong featureLevel = 0;
                    AFDShapePtr shape = AFDAreaCollection.iteratorGetNextShape(shapeIt, ref featureLevel);
                    if (((featureLevel >> 8) & 0xFFFF) == 0)
                    {
                        CropArea = GetBounds(shape);
                    }
                }
            }
            finally
            {
                AFDAreaCollection.iteratorDestroy(ref shapeIt);
                AFDAreaCollection.destroy(ref areas);
            }

            Images = new List<string>();
            AFDGfxCollectionPtr graphics = AFDPageTemplate.loadGraphicsCollection(pageTemplatePtr);
            AFDGfxEnumeratorPtr gfxEnumerator = AFDGraphicsCollection.ElementIteratorCreate(graphics);
            try
            {
                while (!AFDGraphicsCollection.IteratorEnd(gfxEnumerator))
                {
                    long elementId = -1;
                    AFDGfxElementPtr element = AFDGraphicsCollection.IteratorGetNextElement(gfxEnumerator, ref elementId);
                    if (AFDGraphicsElement.getType(element) == GraphicsElementType.GFX_IMAGE)
                    {
                        StringBuilder imageName = new StringBuilder(255);
                        AFDGraphicsElement.getImageFilename(element, imageName, imageName.Capacity);
                        Images.Add(imageName.ToString());
                    }
                }
            }
            finally
            {
                AFDGraphicsCollection.ElementIteratorDestroy(ref gfxEnumerator);
                AFDGraphicsCollection.destroy(ref graphics);
            }
        }

        private static RectangleF GetBounds(AFDShapePtr shape)
        {
            RectangleF bounds = RectangleF.Empty;
            for (int i = 0; i < AFDShape.getNbrVertices(shape); i++)
            {
                int x = 0, y = 0;
                short force = 0;
                ushort delay = 0;
                AFDShape.getXYFD(shape, i, ref x, ref y, ref force, ref delay);
                bounds = i == 0 ? new RectangleF(x, y, 0, 0) : RectangleF.Union(bounds, new RectangleF(x, y, 0, 0));
            }
            return bounds;
        }
    }
}
