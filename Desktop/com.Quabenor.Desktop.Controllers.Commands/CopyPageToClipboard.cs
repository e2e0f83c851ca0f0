/*
 * Copies the single selected notebook page to the Windows clipboard as a rendered bitmap, with or
 * without its page background. DoExecute takes the selected page from the form and hands it to
 * CopySinglePageToClipboard. That method moves onto the form's UI thread, renders the page through
 * PageRenderingService and places the image on the clipboard. The background choice comes from the
 * virtual GetWithBackground, so CopyPageToClipboardWithBackground reuses all of this with only
 * that flag and its command name changed. A separate helper tiles several pages into one
 * quarter-scale grid image.
 */
using System;
using System.Linq;
using com.Quabenor.Desktop.Utilities.Commands;
using System.Windows.Forms;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using System.Drawing;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using System.Collections.Generic;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class CopyPageToClipboard : BasePageSelectionCommand
    {
        public const string CommandName = "CopyPageToClipboard";
        /// <summary>
        /// Subclasses override this hook; the base command copies the page without its background.
        /// </summary>
        protected virtual bool GetWithBackground()
        {
            return false;
        }

        public CopyPageToClipboard(object[] controls, NotebookAndPageForm nbForm)
            : base(CommandName, controls, nbForm)
        {                       
        }

        /// <summary>
        /// Lets a subclass register under its own command name while keeping this class's execution
        /// logic.
        /// </summary>
        protected CopyPageToClipboard(string commandName, object[] controls, NotebookAndPageForm nbForm)
            : base(commandName, controls, nbForm)
        {
        }

        private void CopySinglePageToClipboard(PageModel pageModel, bool includeBackground)
        {
            // Clipboard access has to happen on the UI thread, so calls from other threads
            // re-enter this method through Invoke and stop here.
            if (NbForm.InvokeRequired)
            {
                NbForm.Invoke(new MethodInvoker(() => CopySinglePageToClipboard(pageModel, includeBackground)));
                return;
            }

            Bitmap image = PageRenderingService.RenderPageToBitmap(pageModel, includeBackground);
            if (image != null)
            {
                // Copy page pic to clipboard                                
                Clipboard.SetDataObject(image, true, 2, 300);
            }
        }       

        /// <summary>
        /// Renders every page, shrinks each to a quarter of its size and lays them out four per row
        /// with 10-pixel gaps. Example: a largest page of 800x1000 gives cells of 210x260. Five
        /// pages fill two rows, so the canvas is 830 wide (4*210-10) and 510 high (2*260-10), and
        /// the fifth page sits at (0, 260).
        /// </summary>
        private void CopyMultiplePagesToClipboad(ICollection<PageModel> pageModelList, bool includeBackground)
        {
            List<System.Drawing.Image> imgList = new List<Image>();
            foreach(PageModel pm in pageModelList)
            {
                Bitmap pageImage = PageRenderingService.RenderPageToBitmap(pm, includeBackground);
                imgList.Add(pageImage);
            }

            // Now i have a list of pictures.  Find the maximum width and height
            int maxWidth = 0, maxHeight = 0;
            foreach (Bitmap pageImage in imgList)
            {
                maxWidth = Math.Max(pageImage.Width, maxWidth);
                maxHeight = Math.Max(pageImage.Height, maxHeight);
            }

            maxWidth = maxWidth / 4;
            maxHeight = maxHeight / 4;
            maxWidth = maxWidth + 10;
            maxHeight = maxHeight + 10;

            int totalWidth = maxWidth * 4 - 10;
            // The row count is a ceiling division of the page count by four, so 4 pages give 1 row
            // and 5 give 2.
            int totalHeight = maxHeight * ((pageModelList.Count - 1) / 4 + 1) - 10;

            Bitmap image = new Bitmap(totalWidth, totalHeight);
            using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(image))
            {
                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                int i = 0;
                foreach (Bitmap pageImage in imgList)
                {
                    int offsetX = maxWidth * (i % 4);
                    int offsetY = maxHeight * (i / 4);
                    graph.DrawImage(pageImage,
                        new Rectangle(offsetX, offsetY, pageImage.Width / 4, pageImage.Height / 4));
                    i++;
                }
            }
            // copy=true keeps the image on the clipboard after the program exits, and the call
            // retries twice, 300 ms apart, if the clipboard is busy.
            Clipboard.SetDataObject(image, true, 2, 300);
        }

        override protected object DoExecute(WindowsCommandArguments param)
        {
            // Gets a reference of the selected page models from the Notebook and Page Form
            PageModel firstSelectedPage = NbForm.GetSelectedPage();
            CopySinglePageToClipboard(firstSelectedPage, GetWithBackground());

            return true;
        }

        public override bool CalculateCanExecute()
        {
            // The command is enabled only when exactly one page is selected, which matches
            // DoExecute copying just the selected page.
            if (NbForm.GetSelectedPageCount() != 1)
                return false;

            return true;
        }
    }

    public class CopyPageToClipboardWithBackground : CopyPageToClipboard
    {
        public new const String CommandName = "CopyPageToClipboardWithBackground";
        protected override bool GetWithBackground()
        {
            return true;
        }

        public CopyPageToClipboardWithBackground(object[] controls, NotebookAndPageForm nbForm)
            : base(CommandName, controls, nbForm)
        {
        }
    }


}
