using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Controls.UI.DesktopImageContainer;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Controls.UI.StrokeRendering;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Graphics.Thumbnails;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.CustomControls.PageViewTabs
{
    /// <summary>
    /// A list of page thumbnails (search results, a session's pages), with the thumbnail drawing the page lists share.
    /// </summary>
    public class BasePageViewTab : DesktopListView
    {
        public static readonly int[] ThumbnailSizes = { 98, 156, 236 };

        public BasePageViewTab()
        {
            ImageContainerList = new DesktopImageList();
        }

        public List<PageModel> GetSelectedPages()
        {
            List<PageModel> pages = new List<PageModel>();
            foreach (ListViewItem item in SelectedItems)
            {
                DesktopListViewItemData data = (DesktopListViewItemData)item.Tag;
                pages.Add(PageTable.GetPage(data.NotebookID, data.PageID));
            }
            return pages;
        }

        /// <summary>
        /// Adds an item for the page in its notebook's group, its thumbnail drawn in this list's image list; null if the page is not in the database.
        /// </summary>
        protected DesktopListViewItemData AddPageItem(long notebookID, long pageID, Dictionary<string, StrokeHighlightArea> searchResults)
        {
            PageModel page = PageTable.GetPage(notebookID, pageID);
            if (page == null)
            {
                return null;
            }
            ImageContainerList[page.ID.ToString()] = CreatePageImage(page);
            ListViewItem item = new ListViewItem(page.PageName, page.ID.ToString());
            DesktopListViewItemData data = new DesktopListViewItemData(item) { NotebookID = notebookID, PageID = pageID, PageNumber = page.PageNumber, SearchResults = searchResults };
            item.Tag = data;
            // the pages stand under their notebook's name (NotebookAndPageForm renames the group with the notebook)
            item.Group = Groups[notebookID.ToString()] ?? Groups.Add(notebookID.ToString(), NotebookTable.CreateInstance().GetRow(notebookID).Name);
            Items.Add(item);
            return data;
        }

        protected void RedrawPage(PageModel page)
        {
            ImageContainerList[page.ID.ToString()] = CreatePageImage(page);
        }

        private Image CreatePageImage(PageModel page)
        {
            Image image = (Image)LoadTemplateBackgroundForPage(page, ImageSize, null, null).Clone();
            CreatePageInstanceImage(image, page, new SimpleStrokeRenderer(), null, true);
            return image;
        }

        /// <summary>
        /// Draws the page's ink on the image, scaled from the page's size to the image's.
        /// </summary>
        public static void CreatePageInstanceImage(Image image, PageModel page, IStrokeRenderer renderer, ICollection<KeyValuePair<string, PointHighlightArea>> highlights, bool antiAlias)
        {
            using (GraphicsPath path = renderer.CreateStrokeGraphicsPathFromStrokeData(page.Strokes))
            {
                if (path == null || page.PageSize.Width <= 0 || page.PageSize.Height <= 0)
                {
                    return;
                }
                using (Matrix matrix = new Matrix())
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
                {
                    matrix.Scale(image.Width / page.PageSize.Width, image.Height / page.PageSize.Height);
                    path.Transform(matrix);
                    StrokeDrawer.DrawStrokes(graphics, ThumbnailRenderer.DefaultThumbnailInkPen, path, 0, null, 1.0f, highlights, false, antiAlias);
                }
            }
        }

        /// <summary>
        /// The page's template background (from the templates folder) at the given size, or the default image (a blank page)
        /// if it can't be read; kept in the list under the template's name when a list is given.
        /// </summary>
        public static Image LoadTemplateBackgroundForPage(PageModel page, int size, IDictionary<string, Image> list, Image defaultImage)
        {
            SizeF pageSize = page.PageSize.Width > 0 && page.PageSize.Height > 0 ? page.PageSize : new SizeF(1, 1.3f);
            float scale = size / Math.Max(pageSize.Width, pageSize.Height);
            Bitmap background = new Bitmap(Math.Max(1, (int)(pageSize.Width * scale)), Math.Max(1, (int)(pageSize.Height * scale)));
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(background))
            {
                graphics.Clear(Color.White);
                string path = string.IsNullOrEmpty(page.BackgroundImageName) ? null : Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Templates), page.BackgroundImageName);
                try
                {
                    if (path != null && File.Exists(path))
                    {
                        using (Image template = Image.FromFile(path))
                        {
                            graphics.DrawImage(template, 0, 0, background.Width, background.Height);
                        }
                    }
                    else if (defaultImage != null)
                    {
                        graphics.DrawImage(defaultImage, 0, 0, background.Width, background.Height);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            if (list != null && page.BackgroundImageName != null)
            {
                list[page.BackgroundImageName] = background;
            }
            return background;
        }

        /// <summary>
        /// Loads each template the pages use once into the list; returns the pages by template name.
        /// </summary>
        public static Dictionary<string, List<PageModel>> LoadTemplateBackgroundsForPages(ICollection<PageModel> pages, IDictionary<string, Image> list, int size)
        {
            Dictionary<string, List<PageModel>> pagesByTemplate = new Dictionary<string, List<PageModel>>();
            foreach (PageModel page in pages)
            {
                string name = page.BackgroundImageName ?? string.Empty;
                if (!pagesByTemplate.ContainsKey(name))
                {
                    pagesByTemplate[name] = new List<PageModel>();
                    if (!list.ContainsKey(name))
                    {
                        list[name] = LoadTemplateBackgroundForPage(page, size, null, null);
                    }
                }
                pagesByTemplate[name].Add(page);
            }
            return pagesByTemplate;
        }
    }
}
