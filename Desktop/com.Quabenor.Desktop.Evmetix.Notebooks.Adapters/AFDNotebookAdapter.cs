using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Evmetix.Afd;

namespace com.Quabenor.Desktop.Evmetix.Notebooks.Adapters
{
    /// <summary>Reads a notebook (its page templates and the pages written on, with their strokes) from an AFD file.</summary>
    public class AFDNotebookAdapter
    {
        public static Notebook GetNotebook(string file, long? sourceId, string applicationGUID, int copy)
        {
            return GetNotebook(file, sourceId, applicationGUID, copy, null, true, null, false);
        }

        /// <param name="backgroundFolder">The folder that holds the page background images (.png or .jpg) of the AFD.</param>
        /// <param name="ignoreImages">True to leave the background images out of the page templates.</param>
        /// <param name="rubImagesFolder">Not read here.</param>
        /// <param name="checkDuplicateStrokes">True to drop a stroke that repeats an earlier one of its page.</param>
        public static Notebook GetNotebook(string file, long? sourceId, string applicationGUID, int copy, string backgroundFolder,
                                           bool ignoreImages, string rubImagesFolder, bool checkDuplicateStrokes)
        {
            Document document = Document.LoadDocument(file, copy, false);
            Notebook notebook = new Notebook();
            notebook.SourceFilesystemFile = applicationGUID;
            notebook.NotebookTemplateFile = file;
            notebook.PenID = sourceId;
            notebook.Copy = copy;
            notebook.GUID = document.DocumentInfo.GUID;
            notebook.Title = document.DocumentInfo.Title;
            notebook.Author = document.DocumentInfo.Author;
            notebook.DocumentVersion = document.DocumentInfo.AFDVersion;

            // user page 1 is the first template with a pattern, the ones before it are covers
            PageTemplate firstPage = document.PageTemplates.Find(t => t.HasPattern);
            notebook.FirstPageTemplateNumber = firstPage == null ? (int?)null : firstPage.PageNumber;
            notebook.NumberOfPages = document.PageTemplates.Count(t => t.HasPattern);

            foreach (PageTemplate template in document.PageTemplates)
            {
                Notebook.PageTemplate pageTemplate = new Notebook.PageTemplate();
                pageTemplate.TemplateNumber = template.PageNumber;
                pageTemplate.PageSize = template.PageSize;
                pageTemplate.CropArea = template.CropArea;
                pageTemplate.SourceNotebookGUID = notebook.GUID;
                pageTemplate.SourceAFDTemplateFile = file;
                foreach (string image in ignoreImages ? new string[0] : template.Images.ToArray())
                {
                    string fileName = Path.GetFileNameWithoutExtension(image) + ".png";
                    ImageFormat format = ImageFormat.Png;
                    if (!File.Exists(Path.Combine(backgroundFolder, fileName)))
                    {
                        fileName = Path.ChangeExtension(fileName, ".jpg");
                        format = ImageFormat.Jpeg;
                    }
                    pageTemplate.Images.Add(new Notebook.PageTemplate.ImageData(fileName, new RectangleF(PointF.Empty, template.PageSize), format));
                }
                notebook.PageTemplates[template.PageNumber.ToString()] = pageTemplate;
            }

            foreach (PageInstance page in document.PageInstances)
            {
                Notebook.PageInstance pageInstance = new Notebook.PageInstance();
                pageInstance.PageNumber = page.PageNumber - notebook.FirstPageTemplateNumber.Value + 1;
                pageInstance.PageAddress = page.PageAddress;
                pageInstance.PageTemplate = notebook.PageTemplates[page.PageNumber.ToString()];
                pageInstance.PageTemplate.InstancesUsingThisTemplate.Add(pageInstance);

                // strokes are kept relative to the crop area, the exporter adds its offset back
                PointF offset = pageInstance.PageTemplate.CropArea.GetValueOrDefault().Location;
                foreach (Stroke stroke in page.Strokes)
                {
                    for (int i = 0; i < stroke.Points.Length; i++)
                    {
                        stroke.Points[i].Offset(-(int)offset.X, -(int)offset.Y);
                    }
                    if (!checkDuplicateStrokes || !pageInstance.Strokes.Exists(s => s.StartTime == stroke.StartTime && s.Points.SequenceEqual(stroke.Points)))
                    {
                        pageInstance.Strokes.Add(stroke);
                    }
                }
                pageInstance.StrokeStartTime = pageInstance.Strokes.Min(s => s.StartTime);
                pageInstance.StrokeEndTime = pageInstance.Strokes.Max(s => s.EndTime);
                notebook.ChangedPages.Add(pageInstance);
            }
            return notebook;
        }
    }
}
