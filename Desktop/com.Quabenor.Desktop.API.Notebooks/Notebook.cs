/*
 * Models a pen notebook in memory: its metadata, the page templates looked up by string key, and
 * the page instances whose strokes have changed. Scale is the only operation. It multiplies
 * template geometry and the stroke points of changed pages by one factor, so layout and ink stay
 * in the same coordinate space. Templates and instances point at each other through PageTemplate
 * and InstancesUsingThisTemplate, which callers fill in, and nothing here keeps the two sides in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using com.Quabenor.Common.Controls.UI;


namespace com.Quabenor.Desktop.API.Notebooks
{
    public class Notebook
    {
        public Dictionary<string, PageTemplate> PageTemplates = new Dictionary<string, PageTemplate>();
        public string SourceFilesystemFile { get; set; }
        public List<PageInstance> ChangedPages = new List<PageInstance>();
        public long? PenID { get; set; }
        public bool IsVirtual { get; set; }
        public bool IsArchived { get; set; }
        public string NotebookTemplateFile { get; set; }
        public int Copy { get; set; }
        public string GUID { get; set; }
        public int? FirstPageTemplateNumber { get; set; }
        public string DocumentVersion { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public int NumberOfPages { get; set; }

        /// <summary>
        /// RectangleF is a value type, so src is a copy and the caller must store the returned
        /// value, as Scale does. Position and size scale alike, e.g. (10, 20, 100, 50) at 0.5 gives
        /// (5, 10, 50, 25).
        /// </summary>
        static private RectangleF ScaleRectangleF(RectangleF src, float scale)
        {
            src.X *= scale;
            src.Y *= scale;
            src.Width *= scale;
            src.Height *= scale;
            return src;
        }

        /// <summary>
        /// Uses the same copy-and-return pattern for sizes, e.g. 200x300 at 2 gives 400x600.
        /// </summary>
        static private SizeF ScaleSizeF(SizeF src, float scale)
        {
            src.Width *= scale;
            src.Height *= scale;
            return src;
        }

        /// <summary>
        /// Changes geometry in place, so a second call compounds the factor. With no templates it
        /// returns before touching anything, so the stroke points of changed pages are also left
        /// unscaled.
        /// </summary>
        public void Scale(float scaleFactor, bool ignoreImages)
        {
            if (this.PageTemplates.Count < 1)
            {
                return;
            }

            foreach (PageTemplate pt in this.PageTemplates.Values)
            {
                // CropArea is optional, so the cast is made only after the null check.
                if (pt.CropArea != null)
                    pt.CropArea = ScaleRectangleF((RectangleF)pt.CropArea, scaleFactor);

                pt.PageSize = ScaleSizeF(pt.PageSize, scaleFactor);

                // Only locations in Images are scaled; RubImages entries keep their coordinates
                // either way.
                if (!ignoreImages)
                {
                    foreach (PageTemplate.ImageData pid in pt.Images)
                    {
                        pid.Location = ScaleRectangleF(pid.Location, scaleFactor);
                    }
                }
                
            }

            // Only pages listed in ChangedPages are scaled, not every instance reachable through
            // InstancesUsingThisTemplate.
            foreach (PageInstance pi in this.ChangedPages)
            {
                for (int i = 0; i < pi.Strokes.Count; ++i)
                {
                    for (int j = 0; j < pi.Strokes[i].Points.Length; ++j)
                    {
                        // Points is indexed as an array, so each Point element is updated in
                        // place. The cast truncates toward zero, e.g. X = 7 at 1.5 gives 10.5 and
                        // then 10, so repeated scaling can drift.
                        pi.Strokes[i].Points[j].X = (int)(pi.Strokes[i].Points[j].X * scaleFactor);
                        pi.Strokes[i].Points[j].Y = (int)(pi.Strokes[i].Points[j].Y * scaleFactor);
                    }
                }
            }

            return;
        }

        public class PageTemplate
        {
            public class ImageData
            {
                public string FileName { get; set; }
                public RectangleF Location { get; set; }
                public System.Drawing.Imaging.ImageFormat ImageType { get; set; }

                public ImageData(string filename, RectangleF location, ImageFormat imageFormat)
                {
                    this.FileName = filename;
                    this.Location = location;
                    this.ImageType = imageFormat;
                }
            }

            public List<ImageData> Images { get; set; }
            public List<ImageData> RubImages { get; set; }
            public List<PageInstance> InstancesUsingThisTemplate { get; set; }
            public RectangleF? CropArea { get; set; }
            public int TemplateNumber { get; set; }
            public SizeF PageSize { get; set; }
            public string SourceNotebookGUID { get; set; }
            public string SourceAFDTemplateFile { get; set; }

            /// <summary>
            /// The lists start empty, so Scale and callers can iterate Images without null checks.
            /// </summary>
            public PageTemplate()
            {
                this.Images = new List<ImageData>();
                this.RubImages = new List<ImageData>();
                this.InstancesUsingThisTemplate = new List<PageInstance>();
            }
        }

        public class PageInstance
        {
            public ulong StrokeStartTime { get; set; }
            public ulong StrokeEndTime { get; set; }
            public List<IStroke> Strokes { get; set; }
            public int PageNumber { get; set; }
            public PageTemplate PageTemplate { get; set; }
            public int Rotation { get; set; }
            public string SourcePenSerial { get; set; }
            public ulong PageAddress { get; set; }

            public PageInstance()
            {
                this.Strokes = new List<IStroke>();
            }
        }

        public Notebook()
        {
            this.PageTemplates = new Dictionary<string, PageTemplate>();
            this.FirstPageTemplateNumber = null;
        }
    }
}
