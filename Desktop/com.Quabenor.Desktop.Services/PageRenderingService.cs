#region

using System;
using System.IO;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Common.Controls.UI.StrokeRendering;

using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.FileSystem;

#endregion

namespace com.Quabenor.Desktop.Services
{
    #region

    using System.Drawing;
    using System.Drawing.Drawing2D;

    #endregion

    internal static class PageRenderingService
    {
        #region Constants

        private const string _logCategory = "PageRenderingService";

        #endregion

        #region Properties

        /// <summary>
        ///   Gets the Resolution value in pixels/logical unit
        /// </summary>
        private static float Resolution
        {
            get { return 7.0520835f; }
        }
        #endregion

        #region Define a page with its rotation
        /// <summary>
        ///   Renders the page.
        /// </summary>
        /// <param name="pageModel"> The page model. </param>
        /// <param name="graphics"> The graphics. </param>
        /// <param name="includeBackground"> if set to <c>true</c> [include background]. </param>
        public static void RenderPage(PageModel pageModel, Graphics graphics,
            bool includeBackground)
        {
            float w = pageModel.PageSize.Width/Resolution;
            float h = pageModel.PageSize.Height/Resolution;

            if (pageModel.Rotation == 90 || pageModel.Rotation == 270)
            {
                w = pageModel.PageSize.Height/Resolution;
                h = pageModel.PageSize.Width/Resolution;
            }

            Rectangle rect = new Rectangle(0, 0, (int) w, (int) h);

            RenderPage(pageModel, graphics, includeBackground, rect);
        }
        #endregion
        #region Rendering the Page and Orient it - Model to Image Stuff
        /// <summary>
        ///   Renders the page.
        /// </summary>
        /// <param name="pageModel"> The page model. </param>
        /// <param name="destGraphics"> The graphics. </param>
        /// <param name="includeBackground"> if set to <c>true</c> [include background]. </param>
        public static void RenderPage(PageModel pageModel,
            Graphics destGraphics, bool includeBackground, Rectangle renderRect)
        {
            float w = pageModel.PageSize.Width/Resolution;
            float h = pageModel.PageSize.Height/Resolution;
            using (Bitmap srcPage = new Bitmap((int) w, (int) h))
            using (Graphics graphics = Graphics.FromImage(srcPage))
            {
                //create graphics path from strokes
                SimpleStrokeRenderer renderer = new SimpleStrokeRenderer();
                GraphicsPath gPath =
                    renderer.CreateStrokeGraphicsPathFromStrokeData(pageModel.Strokes);

                // draw background if used
                if (includeBackground)
                {
                    string path = pageModel.BackgroundImageName;
                    path = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserImages), path);
                    if (File.Exists(path))
                    {
                        try
                        {
                            using (Bitmap bmp = (Bitmap) Image.FromFile(path))
                            {
                                graphics.DrawImage(bmp, 0, 0, w, h);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                            Logger.LogCategory(string.Format(
                                "Unable to load background for page {0}, in Notebook {1}, using default",
                                pageModel.ID, pageModel.NotebookID), _logCategory);
                        }
                    }
                }
                else
                {
                    graphics.FillRectangle(Brushes.White, 0, 0, w, h);
                }

                //scale and draw strokes
                using (Matrix m = new Matrix())
                {
                    m.Scale(1/Resolution, 1/Resolution);
                    gPath.Transform(m);
                }
                StrokeDrawer.DrawStrokes(graphics, Pens.Black, gPath, 0, null, 1.0f, null, false, true);

                // apply page orientation
                switch (pageModel.Rotation)
                {
                    case 90:
                        srcPage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case 180:
                        srcPage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 270:
                        srcPage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                }

                // draw image on to graphics object
                destGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                destGraphics.DrawImage(srcPage, renderRect.Left, renderRect.Top, renderRect.Width,
                    renderRect.Height);
            }
        }
        #endregion
        #region Scale code and compare sizes
        /// <summary>
        ///   Gets the size of the max target.
        /// </summary>
        /// <param name="srcSize"> Size of the SRC. </param>
        /// <param name="destSize"> Size of the dest. </param>
        /// <returns> </returns>
        public static SizeF GetMaxTargetSize(SizeF srcSize, SizeF destSize)
        {
            float diffWidth = destSize.Width - srcSize.Width;
            float diffHeight = destSize.Height - srcSize.Height;
            float scale = 1.0f;
            if (diffWidth/srcSize.Width <= diffHeight/srcSize.Height)
            {
                scale = 1.0f + (diffWidth/srcSize.Width);
            }
            else
            {
                scale = 1.0f + (diffHeight/srcSize.Height);
            }

            return new SizeF(srcSize.Width*scale, srcSize.Height*scale);
        }
        #endregion
        #region RenderPageToBitmap code
        /// <summary>
        ///   Renders the page to bitmap.
        /// </summary>
        /// <param name="pageModel"> The page model. </param>
        /// <param name="includeBackground"> if set to <c>true</c> [include background]. </param>
        /// <returns> </returns>
        public static Bitmap RenderPageToBitmap(PageModel pageModel, bool includeBackground)
        {
            float w = pageModel.PageSize.Width/Resolution;
            float h = pageModel.PageSize.Height/Resolution;

            if (pageModel.Rotation == 90 || pageModel.Rotation == 270)
            {
                w = pageModel.PageSize.Height/Resolution;
                h = pageModel.PageSize.Width/Resolution;
            }

            Bitmap pageBitmap = new Bitmap((int) w, (int) h);
            using (Graphics g = Graphics.FromImage(pageBitmap))
            {
                RenderPage(pageModel, g, includeBackground);
            }
            return pageBitmap;
        }
        #endregion

    }
}
