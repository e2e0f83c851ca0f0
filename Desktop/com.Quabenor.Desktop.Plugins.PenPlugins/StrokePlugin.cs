/*
 * Turns a stroke data file, sent from a smartpen or imported from a file, into notebook and page
 * rows in the local database. ProcessExtractedData is the entry point and first finds or creates
 * the notebook row. For a new notebook it unzips the notebook resources into a transfer folder,
 * builds icons, a background image and its thumbnails for each page template, copies the template
 * AFD into the app's AFP folder, creates the page rows and then deletes the transfer folder. For a
 * notebook that already exists it reads only the strokes and appends the new ones to matching
 * pages, creating any missing pages and copying strokes onto linked pages. The transfer folder
 * path is built from the pen ID, the application GUID and the copy number, so extraction, reading
 * and cleanup must all use the same copy number.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Evmetix.Notebooks.Adapters;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Graphics.Thumbnails;
using com.Quabenor.Desktop.Plugins.Resources.Strings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Zip;
using Paths = com.Quabenor.Desktop.Utilities.FileSystem.Paths;

#endregion

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Extraction plugin for notebook stroke data; the instance holds only the default copy number
    /// and the two options that are passed through to template conversion and stroke reading.
    /// </summary>
    public class StrokePlugin : ExtractPlugin
    {
        #region Constants
        /// <summary>
        /// Returned unchanged by GetPluginTitle.
        /// </summary>
        public static readonly string PluginTitle = "An unknown notebook";
        /// <summary>
        /// Internal page units per inch: each pixel size below is computed as units / (677 / dpi),
        /// so at 150 DPI one pixel spans about 4.51 units.
        /// </summary>
        private const float InternalCoordinatesInInches = 677f;
        private const string LoggerCategory = "StrokePlugin";
        /// <summary>
        /// Thumbnail edge lengths in pixels, indexed small (0), medium (1) and large (2) by
        /// SaveThumbnailImages; each value becomes the longer side of one thumbnail.
        /// </summary>
        public static readonly int[] ThumbnailSizes = new[] { 98, 190, 236 };
        /// <summary>
        /// File name that CheckPluginWantsToProcess appends to the transfer holding path when it
        /// reports where the extracted data is stored.
        /// </summary>
        public const string StrokeFileName = "StrokeData.afd";
        /// <summary>
        /// Returned by GetUniqueIdentifier to identify this plugin.
        /// </summary>
        public static readonly string UniqueIdentifier = "6416bb8c-689f-42a0-afed-39ea891fc1c6";
        #endregion

        #region Static fields
        /// <summary>
        /// Starting DPI for background images; it is also compared against the computed DPI to
        /// decide whether bicubic interpolation is switched on.
        /// </summary>
        private static float MinimumDpiToUse = 150f;
        /// <summary>
        /// Limit that GetDPIForImage compares its estimate against, and the value it solves for
        /// when it recomputes the DPI.
        /// </summary>
        private static int MaxPageBackgroundMemory = 8704;
        /// <summary>
        /// Bits per pixel used only in the DPI calculation; the bitmap itself is created as 24bpp.
        /// </summary>
        private static int ImageBpp = 16;
        #endregion

        #region Instance Fields

        /// <summary>
        /// Copy number given to the constructor; when nonzero it replaces the notebook row's copy,
        /// and it fills in an extracted notebook whose copy reads as 0 during a merge.
        /// </summary>
        private int _defaultCopy;

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Returns the fixed plugin title.
        /// </summary>
        public override string GetPluginTitle()
        {
            return PluginTitle;
        }

        /// <summary>
        /// Value returned by GetProcessOrder.
        /// </summary>
        private const int ProcessOrder = 100;

        /// <summary>
        /// Deletes the whole transfer resources folder for this pen, notebook GUID and copy,
        /// recursively; errors are only logged, so a failed cleanup never fails the transfer.
        /// </summary>
        private static void RemoveTemporaryNotebookResources(long penDatabaseID, string ApplicationGUID, string copy)
        {
            string resourcesPath = Paths.GetTransferResourcesPath(penDatabaseID, ApplicationGUID, copy);
            try
            {
                if (Directory.Exists(resourcesPath))
                {
                    Directory.Delete(resourcesPath, true);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// Unzips everything under the AFD's root user data folder into the transfer resources
        /// folder; a null pen ID maps to -1, which must match the ID used later when the folder is
        /// read and removed.
        /// </summary>
        private static bool ExtractNotebookResources(long? penDatabaseID, string ApplicationGUID, string copy, string extractedNotebookFile)
        {
            string extractpath = Paths.GetTransferResourcesPath((penDatabaseID ?? -1), ApplicationGUID, copy);

            LSZipFile lsZipFile = new LSZipFile();

            try
            {
                // An unreadable zip returns false before any folder is written, so there is
                // nothing to clean up.
                if (!lsZipFile.Read(extractedNotebookFile))
                {
                    Logger.LogCategory(String.Format("Cannot open zip file '{0}'", extractedNotebookFile), LoggerCategory);
                    return false;
                }
                lsZipFile.ExtractItemsFromFolder(AFDPaths.GetFolder(AFDPaths.SpecialFolder.RootUserData), extractpath);

            }
            catch (Exception e)
            {
                // A failure in the middle of extraction may leave a partial folder, so the whole
                // transfer folder is deleted to avoid later steps reading half-extracted files.
                Logger.LogCategory("Error extracting resources from AFD file '" + extractedNotebookFile + "' removing transfer folder", LoggerCategory);
                Logger.LogError(e);
                try
                {
                    Directory.Delete(extractpath, true);
                }
                catch (Exception e2)
                {
                    Logger.LogError(e2);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the icon name stored on the notebook row: the base is "Active" or, for archived
        /// notebooks, "Archive", combined with the GUID, the copy and the document version with
        /// dots turned into underscores (for example "2.1" becomes "2_1").
        /// </summary>
        private static string CreateIconName(Notebook extractedNotebook, NotebookModel.NotebookState notebookState)
        {

            string iconname = "Active.png";
            if (notebookState == NotebookModel.NotebookState.Archived)
            {
                iconname = "Archive.png";
            }
            return Paths.CreateIconName(extractedNotebook.GUID, extractedNotebook.Copy.ToString(), extractedNotebook.DocumentVersion.Replace(".", "_"), Path.GetFileNameWithoutExtension(iconname));
        }
        /// <summary>
        /// Copies Notebook.png and Archive.png from the extracted Icons folder into the shared
        /// notebook icons folder under the names from CreateIconName; an icon that is already there
        /// is kept, and a missing source or failed copy makes the result false.
        /// </summary>
        private static bool CreateIcons(Notebook extractedNotebook)
        {
            bool result = true;

            Logger.LogCategory(String.Format("Saving thumbnail icons for notebook '{0}' (Copy {1}), Doc Version {2}",
                                             extractedNotebook.GUID, extractedNotebook.Copy, extractedNotebook.DocumentVersion), LoggerCategory);

            string resourcesPath = Paths.GetTransferResourcesPath(extractedNotebook.PenID ?? -1, extractedNotebook.GUID, extractedNotebook.Copy.ToString());
            string iconFolder = Path.Combine(resourcesPath, AFDPaths.GetFolder(AFDPaths.SpecialFolder.Icons));

            string desticonFolder = Paths.GetFolder(Paths.SpecialFolder.NotebookIconsPath);

            string srcIconName = Path.Combine(iconFolder, "Notebook.png");
            string destIconName;

            if (File.Exists(srcIconName))
            {
                destIconName = Path.Combine(desticonFolder, CreateIconName(extractedNotebook, NotebookModel.NotebookState.Current));
                // The destination folder is created before the first copy; the archive copy below
                // relies on the same icons folder.
                if (!Directory.Exists(Path.GetDirectoryName(destIconName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destIconName));
                }
                // Icon names include the GUID, copy and version, so an existing file is treated as
                // already present and is not overwritten.
                if (!File.Exists(destIconName))
                {
                    try
                    {
                        File.Copy(srcIconName, destIconName);
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("Unable to copy Icon '" + srcIconName + "' to destination '" + destIconName + "'.", LoggerCategory);
                        Logger.LogError(e);
                        result = false;
                    }
                }
            }
            else
            {
                Logger.LogCategory("Notebook Icon did not exist in paper product '" + extractedNotebook.GUID + "'.", LoggerCategory);
                result = false;
            }



            // The archive icon is handled on its own, so a missing active icon does not stop it
            // from being copied.
            srcIconName = Path.Combine(iconFolder, "Archive.png");
            if (File.Exists(srcIconName))
            {
                destIconName = Path.Combine(desticonFolder, CreateIconName(extractedNotebook, NotebookModel.NotebookState.Archived));
                if (!File.Exists(destIconName))
                {
                    try
                    {
                        File.Copy(srcIconName, destIconName);
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("Unable to copy Icon '" + srcIconName + "' to destination '" + destIconName + "'.", LoggerCategory);
                        Logger.LogError(e);
                        result = false;
                    }
                }
            }
            else
            {
                Logger.LogCategory("Archive Icon did not exist in paper product '" + extractedNotebook.GUID + "'.", LoggerCategory);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Writes one PNG thumbnail into the backgrounds folder, scaled evenly so the longer side
        /// equals thumbSize; for example a 1200×1600 background with thumbSize 236 gets a scale of
        /// 236/1600 = 0.1475, about 177×236 pixels.
        /// </summary>
        private static void SaveThumbNailImage(string GUID, string copy, string version, string templateNumber, Image background, int thumbSize)
        {
            float scaleFactor;
            string filename = Paths.GetPageBackgroundImageName(GUID, copy, version, templateNumber, thumbSize.ToString());
            // A square image takes the width branch; both branches keep the aspect ratio because
            // the same factor is used on both axes.
            if (background.Width >= background.Height)
            {
                scaleFactor = (thumbSize / (float)background.Width);
            }
            else
            {
                scaleFactor = (thumbSize / (float)background.Height);
            }
            using (Image thumb = ImageResizer.ZoomThumbnail(background, scaleFactor, scaleFactor))
            {
                thumb.Save(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.BackgroundsPath), filename), ImageFormat.Png);
            }
        }
        /// <summary>
        /// Saves the large, medium and small thumbnails from one rendered background, each under a
        /// name that carries its pixel size so the three do not collide.
        /// </summary>
        private static void SaveThumbnailImages(string GUID, string copy, string version, string templateNumber, Image background)
        {
            Logger.LogCategory(String.Format("Saving thumbnail images for notebook '{0}' (Copy {1}), Doc Version {2}, Template {3}",
                             GUID, copy, version, templateNumber), LoggerCategory);

            SaveThumbNailImage(GUID, copy, version, templateNumber, background, ThumbnailSizes[2]); //Large      
            SaveThumbNailImage(GUID, copy, version, templateNumber, background, ThumbnailSizes[1]); //Medium
            SaveThumbNailImage(GUID, copy, version, templateNumber, background, ThumbnailSizes[0]); //Small
        }

        /// <summary>
        /// Estimates a DPI from the crop area: it starts at 150, squares it, multiplies by the area
        /// in square inches, divides by ImageBpp×8 and multiplies by 1024, then compares the result
        /// with MaxPageBackgroundMemory.
        /// </summary>
        private static float GetDPIForImage(RectangleF cropArea)
        {
            float currentDPI = MinimumDpiToUse;

            float widthInInches = cropArea.Width / InternalCoordinatesInInches;
            float heightInInches = cropArea.Height / InternalCoordinatesInInches;

            float dpi = currentDPI * currentDPI * (widthInInches * heightInInches);
            dpi /= ImageBpp * 8;
            dpi *= 1024;
            //check the dpi total
            if (dpi > MaxPageBackgroundMemory)
            {
                // The integer part 8704×1024×8/16 = 4456448 is divided by the area in square
                // inches and the square root becomes the DPI; for a 677×677 crop (one square inch)
                // the estimate 150×150×1/128×1024 = 180000 exceeds 8704, giving sqrt(4456448) ≈
                // 2111.
                float desiredMemorySizeBytes = (MaxPageBackgroundMemory * 1024 * 8 / ImageBpp / (widthInInches * heightInInches));
                currentDPI = (float)Math.Sqrt(desiredMemorySizeBytes);
            }

            return currentDPI;
        }

        /// <summary>
        /// Puts the notebook's template AFD into the AFP folder once per GUID, optionally
        /// converting it to the current format, then removes the Strokes folder from the copy so
        /// the stored template holds no pen data.
        /// </summary>
        private static bool CopySourceTemplate(Notebook extractedNotebook, bool convertAFP)
        {
            //make sure afp target dir exists
            string afpTargetDir = Paths.GetFolder(Paths.SpecialFolder.AFPPath);
            if (!Directory.Exists(afpTargetDir))
            {
                Directory.CreateDirectory(afpTargetDir);
            }

            string destAFDFullPath = Paths.GetTemplateAFDFullPath(extractedNotebook.GUID);

            // A template that is already present is reused as it is, including its earlier stroke
            // removal.
            if (File.Exists(destAFDFullPath))
            {
                return true;
            }

            try
            {
                Logger.LogCategory("AFD Not seen before, copying template file '" + Path.GetFileName(destAFDFullPath) + "'", LoggerCategory);
                // The source template is looked up by the notebook's SourceFilesystemFile inside
                // the marketplace content folder.
                string sourceAFD = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), extractedNotebook.SourceFilesystemFile);
                if (convertAFP)
                {
                    bool convert;
                    try
                    {
                        // Conversion writes to a .tmp file first, so a failed conversion never
                        // leaves a partial file at the final template path.
                        convert = AFDNotebookConverter.ConvertToCurrentVersion(sourceAFD, destAFDFullPath + ".tmp");
                    }
                    catch (Exception)
                    {
                        Logger.LogCategory("Error converting AFP file to output '" + destAFDFullPath + "'.", LoggerCategory);
                        if (File.Exists(destAFDFullPath + ".tmp"))
                        {
                            try
                            {
                                File.Delete(destAFDFullPath + ".tmp");
                            }
                            catch
                            {
                                //dont care really
                            }
                        }
                        return false;
                    }
                    // A false result from the converter falls back to copying the source AFD
                    // unchanged.
                    if (!convert)
                    {
                        if (File.Exists(destAFDFullPath + ".tmp"))
                        {
                            try
                            {
                                File.Delete(destAFDFullPath + ".tmp");
                            }
                            catch
                            {
                                //dont care really
                            }
                        }
                        File.Copy(sourceAFD, destAFDFullPath, true);
                    }
                    else
                    {
                        // The converted file is copied over the destination and the .tmp file is
                        // removed; a failure to delete it is ignored.
                        File.Copy(destAFDFullPath + ".tmp", destAFDFullPath, true);
                        try
                        {
                            File.Delete(destAFDFullPath + ".tmp");
                        }
                        catch
                        {
                            //dont care really
                        }
                    }
                }
                else
                {
                    File.Copy(sourceAFD, destAFDFullPath, true);
                }
            }
            catch (Exception e)
            {
                Logger.LogCategory(String.Format("Unable to copy source template file from '{0}' to '{1}'",
                                                 extractedNotebook.SourceFilesystemFile, destAFDFullPath), LoggerCategory);
                Logger.LogError(e);
                return false;
            }

            // The template is reopened as a zip so the Strokes folder can be taken out of the
            // stored copy.
            LSZipFile destAFDLocalLocation = new LSZipFile();

            try
            {
                destAFDLocalLocation.Read(destAFDFullPath);
                destAFDLocalLocation.RemoveItem(AFDPaths.GetFolder(AFDPaths.SpecialFolder.Strokes));

            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Unable to remove strokes from afd, rolling back", LoggerCategory);
                Logger.LogError(e);
                try
                {
                    // Deleting the copy means the File.Exists check at the top will not skip this
                    // template on a later transfer, so the copy is tried again.
                    File.Delete(destAFDFullPath);
                }
                catch (Exception exception)
                {
                    Logger.LogCategory("!!! Unable to rollback transferred AFD Template", LoggerCategory);
                    Logger.LogError(exception);
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// For every page template that has images, composes those images onto a white bitmap sized
        /// from the crop area and the computed DPI, saves it as a PNG in the backgrounds folder,
        /// and then saves its three thumbnails.
        /// </summary>
        private static bool CreateBackgroundImages(Notebook extractedNotebook)
        {
            // A notebook without page templates needs no backgrounds and counts as success.
            if (extractedNotebook.PageTemplates.Count < 1)
            {
                return true;
            }
            string resourcesPath = Paths.GetTransferResourcesPath(extractedNotebook.PenID ?? -1, extractedNotebook.GUID, extractedNotebook.Copy.ToString());
            string BackgroundFolder = Path.Combine(resourcesPath, AFDPaths.GetFolder(AFDPaths.SpecialFolder.Backgrounds));


            foreach (Notebook.PageTemplate template in extractedNotebook.PageTemplates.Values)
            {
                if (template.Images.Count >= 1)
                {
                    string backgroundImageName = Paths.GetPageBackgroundImageName(extractedNotebook.GUID,
                                                                                  extractedNotebook.Copy.ToString(),
                                                                                  extractedNotebook.DocumentVersion.Replace(".", "_"),
                                                                                  template.TemplateNumber.ToString(),
                                                                                  null);

                    // Without a crop area the full page from (0,0) is used, so the image covers
                    // the template's whole PageSize.
                    RectangleF cropRect = template.CropArea ?? new RectangleF(new PointF(0, 0), template.PageSize);
                    // compute approx DPI based on page size to suit memory available

                    float currentDPI = GetDPIForImage(cropRect);


                    //compute page size in pixels
                    int width = (int)(cropRect.Width / (InternalCoordinatesInInches / currentDPI));
                    // Units become pixels by dividing by units-per-pixel (677/dpi); for example a
                    // 1354-unit width at 150 DPI gives 1354 / 4.513 = 300 pixels, truncated to an
                    // int.
                    int height = (int)(cropRect.Height / (InternalCoordinatesInInches / currentDPI));


                    using (Bitmap _backgroundImage = new Bitmap(width, height, PixelFormat.Format24bppRgb)) // not 16bpp RGB565: Mono's GDI+ cannot draw on it
                    {

                        _backgroundImage.SetResolution(currentDPI, currentDPI);
                        using (System.Drawing.Graphics backgroundImageGraphics = System.Drawing.Graphics.FromImage(_backgroundImage))
                        {
                            // The bitmap starts out empty, so it is filled white first; areas the
                            // images do not cover stay white.
                            backgroundImageGraphics.FillRectangle(Brushes.White, backgroundImageGraphics.ClipBounds);

                            // Bicubic interpolation is only switched on when the DPI differs from
                            // 150.
                            if (currentDPI != MinimumDpiToUse)
                            {
                                backgroundImageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            }

                            // The crop origin is subtracted from every image position, so a point
                            // at the crop's top-left corner is drawn at pixel (0,0).
                            float offsetX = cropRect.X * -1f / (InternalCoordinatesInInches / currentDPI);
                            float offsetY = cropRect.Y * -1f / (InternalCoordinatesInInches / currentDPI);

                            //draw all images in template into bitmap
                            foreach (Notebook.PageTemplate.ImageData image in template.Images)
                            {
                                string sourceImageFile = Path.Combine(BackgroundFolder, image.FileName);
                                // A missing or zero-length image throws instead of returning
                                // false; CreateNewNotebookResources catches the exception and
                                // reports failure for the whole notebook.
                                if (!File.Exists(sourceImageFile))
                                {
                                    throw new ArgumentException(String.Format("Unable to find required image '{0}' for notebook {1} (Copy {2})", sourceImageFile,
                                                                            extractedNotebook.GUID, extractedNotebook.Copy));
                                }
                                if (new FileInfo(sourceImageFile).Length < 1)
                                {
                                    throw new ArgumentException(String.Format("image '{0}' for notebook {1} (Copy {2}) is corrupt (0 bytes)", sourceImageFile,
                                                                                 extractedNotebook.GUID, extractedNotebook.Copy));
                                }

                                using (Image backgroundImageComponent = Image.FromFile(sourceImageFile))
                                {
                                    // Each image's location rectangle is changed from units to
                                    // pixels with the same 677/dpi ratio and moved by the crop
                                    // offset, so the image is stretched to fit that rectangle.
                                    backgroundImageGraphics.DrawImage(backgroundImageComponent, offsetX + image.Location.X / (InternalCoordinatesInInches / currentDPI),
                                                                            offsetY + image.Location.Y / (InternalCoordinatesInInches / currentDPI),
                                                                            image.Location.Width / (InternalCoordinatesInInches / currentDPI),
                                                                            image.Location.Height / (InternalCoordinatesInInches / currentDPI)
                                                        );
                                }
                            }
                        }

                        Logger.LogCategory("Saving Background image '" + backgroundImageName + "'", LoggerCategory);
                        if (!Directory.Exists(Paths.GetFolder(Paths.SpecialFolder.BackgroundsPath)))
                        {
                            Directory.CreateDirectory(Paths.GetFolder(Paths.SpecialFolder.BackgroundsPath));
                        }
                        _backgroundImage.Save(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.BackgroundsPath), backgroundImageName), ImageFormat.Png);
                        // Thumbnails are made from the full bitmap while it is still inside the
                        // using block, before it is disposed.
                        SaveThumbnailImages(extractedNotebook.GUID, extractedNotebook.Copy.ToString(), extractedNotebook.DocumentVersion.Replace(".", "_"), template.TemplateNumber.ToString(), _backgroundImage);
                    }
                }
            }
            return true; //non required everything done in others
        }

        /// <summary>
        /// Builds everything a new notebook needs: optional unzip of resources, reading the stroke
        /// file into a Notebook, then icons, backgrounds and the template copy when extraction was
        /// done; extractedNotebook stays null if extraction fails.
        /// </summary>
        private static bool CreateNewNotebookResources(out Notebook extractedNotebook, PenDataExtractedArgs args, int defaultCopy, bool performExtract, bool convertAFP, bool checkForDuplicateStrokes)
        {

            extractedNotebook = null;

            if (performExtract)
            {
                // The copy number given by the extracted data wins; the caller's default copy is
                // used only when it is absent, and the same rule must build the folder path on the
                // next line and during cleanup.
                if (!ExtractNotebookResources(args.penDatabaseID, args.DataExtracted.ApplicationGUID, (args.DataExtracted.PaperProductCopy ?? defaultCopy).ToString(), args.ExtractedDataFile))
                {
                    return false;
                }
            }


            string resourcesPath = Paths.GetTransferResourcesPath(args.penDatabaseID, args.DataExtracted.ApplicationGUID, (args.DataExtracted.PaperProductCopy ?? defaultCopy).ToString());
            string backgroundImagesFolder = Path.Combine(resourcesPath, AFDPaths.GetFolder(AFDPaths.SpecialFolder.Backgrounds));
            string rubbingImagesFolder = Path.Combine(resourcesPath, AFDPaths.GetFolder(AFDPaths.SpecialFolder.RubImages));

            try
            {
                // Reads the stroke file with the extracted backgrounds and rub image folders; a
                // missing copy is passed as 0, which is then replaced by the default below.
                extractedNotebook = AFDNotebookAdapter.GetNotebook(args.ExtractedDataFile, args.DataExtracted.SourceID, args.DataExtracted.ApplicationGUID, args.DataExtracted.PaperProductCopy ?? 0,
                                                                   backgroundImagesFolder, false, rubbingImagesFolder, checkForDuplicateStrokes);
                //style.AFD defines copy as 1/2 they are just paper types, any copy assigned to a paper copy should override the def or 1

                if (extractedNotebook.Copy == 0)
                {
                    extractedNotebook.Copy = defaultCopy;
                }

                bool icons, background, afpresult;
                if (performExtract)
                {
                    icons = CreateIcons(extractedNotebook); //create a thumbnail for list
                    //create a large background images
                    icons = true; //temporarily background extract to not affect transfer time
                    background = CreateBackgroundImages(extractedNotebook);
                    //only copy the first source template, afd only to app private data folder
                    afpresult = CopySourceTemplate(extractedNotebook, convertAFP);

                    // The result is true only if the background images and the template copy both
                    // succeeded; without extraction the resources count as present and the result
                    // is true.
                    icons = icons && background && afpresult; //use afp as back way of overriding result because of copy off also =true
                }
                else
                {
                    icons = true;
                }


                return icons;

            }
            catch (Exception e)
            {
                Logger.LogError(e);
                return false;
            }

        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Passed to CopySourceTemplate to choose between converting the template AFD and copying
        /// it as it is.
        /// </summary>
        public bool ConvertAFPFile { get; set; }

        /// <summary>
        /// Passed to AFDNotebookAdapter.GetNotebook in both the new-notebook and the merge paths.
        /// </summary>
        public bool CheckForDuplicateStrokes { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the default copy number and the two reading options for later calls of
        /// ProcessExtractedData.
        /// </summary>
        public StrokePlugin(int defaultCopy, bool convertAFP, bool checkForDuplicates)
        {
            _defaultCopy = defaultCopy;
            ConvertAFPFile = convertAFP;
            CheckForDuplicateStrokes = checkForDuplicates;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Returns the fixed ProcessOrder value.
        /// </summary>
        protected override int GetProcessOrder()
        {
            return ProcessOrder;
        }


        /// <summary>
        /// A SourceID of -1 marks data that came from a file, which gets the from-file status
        /// message without a source name; any other ID names the pen as the source.
        /// </summary>
        public override string GetSyncItemStartExtractMessage(ExtractionDataAvailable dataAvailable)
        {
            if (dataAvailable.SourceID != -1)
            {
                return String.Format(Strings.TRANSFER_NOTEBOOK_STATUSMSG_FROMPEN, dataAvailable.PaperProductName, dataAvailable.SourceName);
            }
            return String.Format(Strings.TRANSFER_NOTEBOOK_STATUSMSG_FROMFILE, dataAvailable.PaperProductName);
        }

        /// <summary>
        /// Builds the same status text as GetSyncItemStartExtractMessage, using the same -1 test on
        /// SourceID.
        /// </summary>
        public override string GetSyncItemStartProcessMessage(ExtractionDataAvailable dataAvailable)
        {
            if (dataAvailable.SourceID != -1)
            {
                return String.Format(Strings.TRANSFER_NOTEBOOK_STATUSMSG_FROMPEN, dataAvailable.PaperProductName, dataAvailable.SourceName);
            }
            return String.Format(Strings.TRANSFER_NOTEBOOK_STATUSMSG_FROMFILE, dataAvailable.PaperProductName);
        }

        /// <summary>
        /// Returns the fixed plugin GUID string.
        /// </summary>
        public override string GetUniqueIdentifier()
        {
            return UniqueIdentifier;
        }

        /// <summary>
        /// Adds one extracted stroke file to the database: a new notebook gets its resources and
        /// all its pages, an existing one gets its changed pages merged; returns false when
        /// resources cannot be created or merging throws, and throws only for null args.
        /// </summary>
        public override bool ProcessExtractedData(PenDataExtractedArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            Logger.LogCategory(String.Format("Processing stroke data file '{1}' using time {4} for smartpen {0} (Notebook:{2},Copy:{3})",
                                             args.penDatabaseID, args.ExtractedDataFile, args.DataExtracted.PaperProductGUID, args.DataExtracted.PaperProductCopy ?? 0, args.penRTCTime), LoggerCategory);

            //log when the extracted data file is missing
            string filename = args.ExtractedDataFile.Trim();
            if (!File.Exists(filename))
            {
                Logger.LogCategory(String.Format("extracted data file '{1}' for smartpen {0} (Notebook:{2},Copy:{3}) Not found, exiting",
                                 args.penDatabaseID, args.ExtractedDataFile, args.DataExtracted.PaperProductGUID, args.DataExtracted.PaperProductCopy ?? 0), LoggerCategory);

            }

            Dictionary<long, PageModel> newPages;


            //see if notebook already exists
            NotebookModel notebookModel = GetOrCreateNotebook(args.DataExtracted.SourceID, args.DataExtracted.PaperProductGUID, (args.DataExtracted.PaperProductCopy ?? 0),
                                                              args.DataExtracted.PaperProductName, -1, args.DataExtracted is PenExtractionDataAvailable && !args.ImportAsArchived, -1);
            // The notebook ID is stored back on the extracted data so later steps can find the
            // notebook.
            args.DataExtracted.PaperProductDatabaseID = notebookModel.ID;

            if (_defaultCopy != 0)
            {
                notebookModel.Copy = _defaultCopy;
            }

            if (notebookModel.IsNew)
            {
                notebookModel.NotebookFirstTransferTime = (long)args.penRTCTime;
                // If the template AFD for this GUID is already in the AFP folder, another transfer
                // has set up the resources, so unzipping and image creation are skipped.
                bool performBackgroundExtract = !File.Exists(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.AFPPath).Trim(), notebookModel.GUID + ".afd"));

                if (!performBackgroundExtract)
                {
                    Logger.LogCategory("Pen has transferred this before, template exists. not extracting resources", LoggerCategory);
                }

                Notebook extractedNotebook;
                // The row's copy number is the default for the transfer folder, so the folder
                // built here and the one removed below agree when the data gives no copy.
                bool resourcesCreated = CreateNewNotebookResources(out extractedNotebook, args, notebookModel.Copy, performBackgroundExtract, ConvertAFPFile, CheckForDuplicateStrokes);

                if ((!resourcesCreated || extractedNotebook == null))
                {
                    Logger.LogCategory("!!! Problem occured reading AFD notebook data in., Cannot add notebook", LoggerCategory);
                    return false;
                }
                // With no first page template number the row stores -1.
                notebookModel.FirstAllowedNotebookPageNumber = extractedNotebook.FirstPageTemplateNumber ?? -1;

                if (performBackgroundExtract)
                {
                    //delete the uzipped resources, all okay
                    RemoveTemporaryNotebookResources(args.penDatabaseID, args.DataExtracted.ApplicationGUID, args.DataExtracted.PaperProductCopy.HasValue ? args.DataExtracted.PaperProductCopy.ToString() : notebookModel.Copy.ToString());
                }

                if (resourcesCreated)
                {
                    CreateNewNotebookAndPages(extractedNotebook, notebookModel, out newPages);
                    args.DataExtracted.newPages = newPages;
                }
                else
                {
                    return false;
                }
            }
            else //notebook exists, check itss okay to merge
            {
                try
                {
                    // For a merge, no resource folders are passed and the fifth argument is true,
                    // so only stroke data is read from the file.
                    Notebook extractedNotebook = AFDNotebookAdapter.GetNotebook(args.ExtractedDataFile, args.DataExtracted.SourceID,
                                                                                args.DataExtracted.ApplicationGUID, args.DataExtracted.PaperProductCopy ?? 0,
                                                                                null, true, null, CheckForDuplicateStrokes);

                    if (extractedNotebook.Copy == 0)
                    {
                        extractedNotebook.Copy = _defaultCopy;
                    }
                    MergeNotebookAndPages(extractedNotebook, notebookModel, out newPages);
                    args.DataExtracted.newPages = newPages;
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Accepts only paper product data and points its storage at StrokeData.afd in the holding
        /// folder for the source, GUID and copy (0 when the copy is absent); a failure is marked as
        /// retryable.
        /// </summary>
        protected override bool CheckPluginWantsToProcess(ExtractionDataAvailable penExtractionDataAvailable, out ExtractionErrorHandlingMethod errorHandlingMethod, out string relativeStorageFile, out List<string> dependencies)
        {
            errorHandlingMethod = ExtractionErrorHandlingMethod.FailWantRetry;
            relativeStorageFile = Paths.GetTransferHoldingPath(penExtractionDataAvailable.SourceID, penExtractionDataAvailable.ApplicationGUID, (penExtractionDataAvailable.PaperProductCopy ?? 0).ToString());
            relativeStorageFile = Path.Combine(relativeStorageFile, StrokeFileName);
            dependencies = null;    //we effectively use these as the synchonization gates. we wont transfer if the minimum required plugins dependicies havent been met.
            return penExtractionDataAvailable.IsPaperProduct();
        }

        /// <summary>
        /// Returns the Current notebook for this pen, GUID and copy when allowed, otherwise a new
        /// row filled with the given name, copy, page count and first allowed page and with zero
        /// active pages.
        /// </summary>
        private static NotebookModel GetOrCreateNotebook(long penID, String guid, int copy, String notebookName, int totalPages, bool createInCurrent, int firstAllowedPage)
        {

            NotebookModel notebookModel = null;
            if (createInCurrent)
            {
                notebookModel = NotebookTable.GetNotebookByGuidAndCopyAndState(penID, guid, copy, NotebookModel.NotebookState.Current);
            }

            if (notebookModel == null)
            {
                NotebookTable notebookTable = NotebookTable.CreateInstance();
                notebookModel = notebookTable.CreateRow();
                notebookModel.State = createInCurrent ? NotebookModel.NotebookState.Current : NotebookModel.NotebookState.Archived;
                notebookModel.Name = notebookName;
                notebookModel.GUID = guid;
                notebookModel.Copy = copy;
                notebookModel.PenID = penID;
                notebookModel.TotalPages = totalPages;
                notebookModel.ActivePages = 0;
                //when notebook exists, we wont know this without asking file, ignre
                notebookModel.FirstAllowedNotebookPageNumber = firstAllowedPage;

            }

            return notebookModel;
        }

        /// <summary>
        /// Merges each changed page into the notebook: a page number missing from the database
        /// becomes a new row, and an existing one gets new strokes appended; all touched pages are
        /// saved together, the notebook's stroke time range only widens, and the icon is reset to
        /// the active one.
        /// </summary>
        private static void MergeNotebookAndPages(Notebook extractedNotebook, NotebookModel notebookModel, out Dictionary<long, PageModel> changedOrNewPages)
        {

            Logger.LogCategory(String.Format("Notebook {0} (Copy {1}) exists. Merging notebook", notebookModel.ID, notebookModel.Copy), LoggerCategory);
            PageTable pageTable = PageTable.CreateInstance();
            // One query object is reused; only its PageNumber is changed for each page before it
            // runs.
            PageTable.QuerySelectPageByNotebookIDAndPageNumber selectByNPQuery = new PageTable.QuerySelectPageByNotebookIDAndPageNumber(notebookModel.ID, 0);

            changedOrNewPages = new Dictionary<long, PageModel>(extractedNotebook.ChangedPages.Count);

            ulong minStrokeTime = UInt64.MaxValue;
            ulong maxStrokeTime = 0;

            int newPageCount = 0;

            foreach (Notebook.PageInstance changedPage in extractedNotebook.ChangedPages)
            {
                selectByNPQuery.PageNumber = changedPage.PageNumber.ToString();
                ResultSet<PageModel> resultPage = pageTable.ExecuteQuery(selectByNPQuery);
                if (!resultPage.HasData())
                {
                    Logger.LogCategory(String.Format("Page {0} for Notebook {1} (Copy {2}) doesnt exist. Creating.", selectByNPQuery.PageNumber, notebookModel.ID, notebookModel.Copy), LoggerCategory);
                    PageModel newlyCreatedPageModel = pageTable.CreateRow();
                    newlyCreatedPageModel.NotebookID = notebookModel.ID;
                    PopulateNewPageModel(newlyCreatedPageModel, changedPage, extractedNotebook);

                    if (minStrokeTime > newlyCreatedPageModel.StrokeStartTime)
                    {
                        minStrokeTime = newlyCreatedPageModel.StrokeStartTime;
                    }
                    if (maxStrokeTime < newlyCreatedPageModel.StrokeEndTime)
                    {
                        maxStrokeTime = newlyCreatedPageModel.StrokeEndTime;
                    }
                    // Only newly created pages are counted, so ActivePages grows by the number of
                    // pages added, not by the number changed.
                    newPageCount++;
                    // Dictionary.Add throws on a repeated key, so each page ID must appear only
                    // once among the changed pages.
                    changedOrNewPages.Add(newlyCreatedPageModel.ID, newlyCreatedPageModel);
                }
                else
                {
                    Logger.LogCategory(String.Format("Page {0} for Notebook {1} (Copy {2}) exists. merging.", selectByNPQuery.PageNumber, notebookModel.ID, notebookModel.Copy), LoggerCategory);
                    PageModel existingPageModel = resultPage.GetFirstValue();
                    // The pen ID is read with .Value, so the extracted notebook must have a pen ID
                    // on this path.
                    MergePageModel(existingPageModel, changedPage, extractedNotebook.GUID, extractedNotebook.Copy, extractedNotebook.PenID.Value);
                    if (minStrokeTime > existingPageModel.StrokeStartTime)
                    {
                        minStrokeTime = existingPageModel.StrokeStartTime;
                    }
                    if (maxStrokeTime < existingPageModel.StrokeEndTime)
                    {
                        maxStrokeTime = existingPageModel.StrokeEndTime;
                    }
                    changedOrNewPages.Add(existingPageModel.ID, existingPageModel);
                }
            }

            // With nothing changed, neither the pages nor the notebook row is saved.
            if (changedOrNewPages.Count < 1)
            {
                Logger.LogCategory(String.Format("nothing changed for notebook {0}, smartpen {1}", notebookModel.ID, extractedNotebook.PenID), LoggerCategory);
                return;
            }

            Logger.LogCategory(String.Format("Saving notebook {0} and {1} changed pages for smartpen {2}", notebookModel.ID, changedOrNewPages.Count, extractedNotebook.PenID), LoggerCategory);
            PageTable.CreateInstance().UpdateItems(changedOrNewPages);

            // Times only move outward: for example a stored range 100–500 merged with pages
            // covering 50–400 becomes 50–500.
            if (notebookModel.EarliestStrokeTime > minStrokeTime)
            {
                notebookModel.EarliestStrokeTime = minStrokeTime;
            }
            if (notebookModel.LatestStrokeTime < maxStrokeTime)
            {
                notebookModel.LatestStrokeTime = maxStrokeTime;
            }

            //change icon in case it was archived
            notebookModel.NotebookIcon = CreateIconName(extractedNotebook, NotebookModel.NotebookState.Current);
            notebookModel.ActivePages += newPageCount;
            NotebookTable.CreateInstance().UpdateItem(notebookModel);

            Logger.LogCategory(String.Format("Save of notebook {0} and {1} changed pages for smartpen {2} is good.", notebookModel.ID, changedOrNewPages.Count, extractedNotebook.PenID), LoggerCategory);
        }

        /// <summary>
        /// Fills a new page row from the extracted page: background image name from the template
        /// number, name and number from the page number, size and offset from the crop area, and
        /// the stroke times, address and strokes.
        /// </summary>
        private static void PopulateNewPageModel(PageModel pagemodel, Notebook.PageInstance changedPage, Notebook extractedNotebook)
        {
            pagemodel.BackgroundImageName = Paths.GetPageBackgroundImageName(extractedNotebook.GUID,
                                                                              extractedNotebook.Copy.ToString(),
                                                                              extractedNotebook.DocumentVersion.Replace(".", "_"),
                                                                              changedPage.PageTemplate.TemplateNumber.ToString(),
                                                                              null);

            pagemodel.PageName = changedPage.PageNumber.ToString();
            pagemodel.PageNumber = changedPage.PageNumber;

            // Some versions of gadget titan do not have crop area. Defualt with crop of (0,0) and set
            // page size to the Opal external size. Note that this is not really correct since the opal
            // external size should be multiplied by the scale. We should work with Titan to get the
            // correct page size in everything is resized correctly in projects.
            pagemodel.PageSize = changedPage.PageTemplate.CropArea.GetValueOrDefault(new RectangleF(new PointF(0, 0), changedPage.PageTemplate.PageSize)).Size;
            if (changedPage.PageTemplate.CropArea != null)
            {
                pagemodel.EvmetixPageOffset = new PointF(changedPage.PageTemplate.CropArea.Value.X, changedPage.PageTemplate.CropArea.Value.Y);
            }
            else
            {
                Logger.LogCategory("!!! Page has no crop area, using 0,0", LoggerCategory);
                pagemodel.EvmetixPageOffset = new PointF(0, 0);
            }

            pagemodel.StrokeEndTime = changedPage.StrokeEndTime;
            pagemodel.StrokeStartTime = changedPage.StrokeStartTime;
            pagemodel.EvmetixPageAddress = changedPage.PageAddress;
            pagemodel.Strokes = changedPage.Strokes;
        }

        /// <summary>
        /// Copies the source page's stroke list onto every linked destination page and saves them
        /// together; any error is logged and the linked pages keep their old strokes.
        /// </summary>
        private static void UpdateLinkedPages(PageModel sourcePage)
        {
            //check for linked pages
            try
            {
                ResultSet<LinkedPageModel> resultSet = LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage(sourcePage.NotebookID.Value, sourcePage.ID);
                if (resultSet.HasData())
                {
                    Logger.LogCategory(String.Format("{0} linked pages to be updated as a result of source page {1} change.", resultSet.Rows.Count, sourcePage.ID), LoggerCategory);
                    List<PageModel> pages = new List<PageModel>();
                    foreach (LinkedPageModel linkedPage in resultSet.Rows.Values)
                    {
                        PageModel PageModel = PageTable.GetPage(linkedPage.DestNotebookID, linkedPage.DestPageID);
                        // The destination page gets the source page's list object itself.
                        PageModel.Strokes = sourcePage.Strokes;
                        pages.Add(PageModel);
                    }
                    PageTable.CreateInstance().UpdateItems(pages);
                    Logger.LogCategory(String.Format("Updated {0} linked pages as a result of source page {1} change.", resultSet.Rows.Count, sourcePage.ID), LoggerCategory);
                }
            }
            catch (Exception)
            {
                Logger.LogCategory("Error updating linked pages, keeping pages as they were.", LoggerCategory);
            }
        }

        /// <summary>
        /// Appends only the strokes that come after the page's existing strokes; when the last
        /// stored stroke starts at or after the first new stroke, the leading new strokes that
        /// start no later than the last stored stroke's end are skipped.
        /// </summary>
        private static void MergePageModel(PageModel ExistingPageModel, Notebook.PageInstance changedPage, string notebookGUID, int copy, long penID)
        {
            if (ExistingPageModel == null)
            {
                throw new ArgumentNullException("ExistingPageModel");
            }
            if (changedPage == null)
            {
                throw new ArgumentNullException("changedPage");
            }

            // A page with no new strokes is left unchanged, including its end time and linked
            // pages.
            if (changedPage.Strokes == null || changedPage.Strokes.Count < 1)
            {
                Logger.LogCategory(String.Format("no new strokes found for incremental update of notebook {0} (Copy {1}), page {3} for smartpen {2}", notebookGUID, copy, penID, changedPage.PageNumber), LoggerCategory);
                return;
            }

            //we need to find where collision occurs, look back from current endtime until stroke time of first new stroke
            ulong earlierStrokeTime = changedPage.Strokes[0].StartTime;

            int startIndex = 0;//sentinel			

            ulong lastExistingStrokeEndTime;

            if ((ExistingPageModel.Strokes != null))
            {
                lastExistingStrokeEndTime = ExistingPageModel.Strokes.Count < 1 ? 0 : ExistingPageModel.Strokes[ExistingPageModel.Strokes.Count - 1].EndTime;
                if (ExistingPageModel.Strokes.Count > 0 && ExistingPageModel.Strokes[ExistingPageModel.Strokes.Count - 1].StartTime >= earlierStrokeTime)
                {
                    Logger.LogCategory(String.Format("Stroke overlap detected for incremental update of notebook {0} (Copy {1}), page {3} for smartpen {2}", notebookGUID,
                                                                                                                   copy, penID, changedPage.PageNumber), LoggerCategory);
                    // Example: the last stored stroke runs 500–600 and the new strokes start at
                    // 450, 550 and 650; 450 and 550 are not after 600, so startIndex becomes 2 and
                    // only the 650 stroke is appended.
                    foreach (IStroke m_stroke in changedPage.Strokes)
                    {
                        // Each new stroke is cast to the concrete Stroke type; a different IStroke
                        // implementation would throw here.
                        Stroke stroke = (Stroke)m_stroke;

                        if (stroke.StartTime > lastExistingStrokeEndTime) //have gone past collision
                        {
                            break;
                        }

                        startIndex++;
                    }

                }
            }
            //else no existing strokes, so no collision

            if (startIndex > changedPage.Strokes.Count - 1)
            {
                Logger.LogCategory(String.Format("ALL New strokes are older than current Strokes for incremental update of notebook {0} (Copy {1}), page {3} for smartpen {2}", notebookGUID, copy, penID, changedPage.PageNumber), LoggerCategory);
                return;
            }
            int i;
            for (i = startIndex; i <= changedPage.Strokes.Count - 1; i++)
            {
                //add existing strokes
                if (ExistingPageModel.Strokes == null)
                {
                    ExistingPageModel.Strokes = new List<IStroke>();

                }
                ExistingPageModel.Strokes.Add(changedPage.Strokes[i]);
            }

            Logger.LogCategory(String.Format("{3} new Strokes added for incremental update of notebook {0} (Copy {1}), page {3} for smartpen {2}", notebookGUID, copy, penID, changedPage.PageNumber), LoggerCategory);

            // The page end time is taken straight from the extracted page once strokes have been
            // appended.
            ExistingPageModel.StrokeEndTime = changedPage.StrokeEndTime;

            //update all dest pgs
            UpdateLinkedPages(ExistingPageModel);
        }

        /// <summary>
        /// Creates a page row for each changed page of a new notebook, sets the notebook's stroke
        /// time range from those pages, saves the pages, then sets the icon, total and active page
        /// counts and saves the notebook.
        /// </summary>
        private static void CreateNewNotebookAndPages(Notebook extractedNotebook, NotebookModel notebookModel, out Dictionary<long, PageModel> newPages)
        {
            newPages = new Dictionary<long, PageModel>(extractedNotebook.ChangedPages.Count);

            // With no changed pages, the out dictionary is empty and neither pages nor the
            // notebook row are saved.
            if (extractedNotebook.ChangedPages.Count < 1)
            {
                Logger.LogCategory(String.Format("No Changed pages detected in notebook '{0}' for smartpen '{1}' even though changelist reported some. Not adding", extractedNotebook.GUID, extractedNotebook.PenID), LoggerCategory);
                Logger.LogCategory("!!! Possible changelist bug on smartpen, contact smartpen and desktop teams", LoggerCategory);
                return;
            }

            Logger.LogCategory(String.Format("No Pages for Notebook {0} (Copy {1}) exist. Creating all new pages.", notebookModel.ID, notebookModel.Copy), LoggerCategory);

            ulong minStrokeTime = ulong.MaxValue;
            ulong maxStrokeTime = 0;

            foreach (Notebook.PageInstance changedPage in extractedNotebook.ChangedPages)
            {
                PageTable pageTable = PageTable.CreateInstance();
                PageModel pageModel = pageTable.CreateRow();
                pageModel.NotebookID = notebookModel.ID;

                PopulateNewPageModel(pageModel, changedPage, extractedNotebook);

                // Dictionary.Add throws on a repeated key, so each new row must have a distinct
                // ID.
                newPages.Add(pageModel.ID, pageModel);

                if (minStrokeTime > changedPage.StrokeStartTime)
                {
                    minStrokeTime = changedPage.StrokeStartTime;
                }
                if (maxStrokeTime < changedPage.StrokeEndTime)
                {
                    maxStrokeTime = changedPage.StrokeEndTime;
                }
            }

            // Unlike a merge, these values overwrite the notebook's range because the notebook has
            // no earlier pages.
            notebookModel.EarliestStrokeTime = minStrokeTime;
            notebookModel.LatestStrokeTime = maxStrokeTime;

            Logger.LogCategory(String.Format("Saving notebook {0} and {1} new pages for smartpen {2}", notebookModel.ID, newPages.Count, extractedNotebook.PenID), LoggerCategory);
            PageTable.CreateInstance().UpdateItems(newPages);

            // The icon follows the notebook's state, so a notebook imported as archived gets the
            // archive icon name.
            notebookModel.NotebookIcon = CreateIconName(extractedNotebook, notebookModel.State);
            notebookModel.TotalPages = extractedNotebook.NumberOfPages;
            notebookModel.ActivePages = newPages.Count;
            NotebookTable.CreateInstance().UpdateItem(notebookModel);

            Logger.LogCategory(String.Format("Save of notebook {0} and {1} new pages for smartpen {2} is good.", notebookModel.ID, newPages.Count, extractedNotebook.PenID), LoggerCategory);
        }

        #endregion
    }
}
