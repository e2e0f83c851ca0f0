using System;
using System.Collections.Generic;
using System.Text;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Evmetix.Afd.Wrappers;
using com.Quabenor.Desktop.API.Notebooks;
using System.IO;

namespace com.Quabenor.Desktop.Evmetix.Notebooks.Adapters
{
    /// <summary>Creates an AFD file from a set of source pages.</summary>
    public class AFDNotebookExporter
    {

        #region Constants and enums

        private const string LoggerCategory = "AFDNotebookExporter";

        #endregion

        #region Fields

        public int EvmetixPageOffset = 0;
        private AFDEvmetixDocumentPtr _destinationAFDDocPtr;
        private AFFileContextPtr _affcontext;
        private readonly Notebook _notebook;
        private AFDDocumentInfoPtr _info;


        private int _currentpage;
        private int _currentUserpage;
        private readonly int _numofDestinationPages;
        private readonly IList<long> _pageNumbers;

        private Dictionary<string, AFDEvmetixDocumentPtr> _docs;
        private Dictionary<string, int> _pageindices;
        private Dictionary<string, string> _images;

        const string AFP_PATTERN_FILENAME = "main.pattern";
        const string AFP_AUTHOR = "Quabenor desktop";
        const string BACKF = "lsac_data/";

        # endregion

        #region Methods

        private bool CreateConvertedAFP(string srcNotebookFile, string destinationPath)
        {
            //If we cannot delete the source afd then stop
            try
            {
                //  See if destination copy already exists, and delete it to make sure
                //  we are not ignorning existing updated files.
                if (File.Exists(destinationPath))
                {
                    File.Delete(destinationPath);
                }
            }
            catch (Exception)
            {
                Logger.LogCategory("!!! Unable to delete destination notebook prior to conversion ready for notebook Export, aborting...", LoggerCategory);
                return false;
            }

            AFDNotebookConverter.ConvertToCurrentVersion(srcNotebookFile, destinationPath);

            try
            {
                _destinationAFDDocPtr = AFDDocument.Open(destinationPath);
                Logger.LogCategory("Conversion worked, using converted notebook as upload version and copying new template to storage area.",LoggerCategory);
            }
            catch (Exception)
            {
                Logger.LogCategory("Conversion failed on AFD notebook export, aborting..", LoggerCategory);
                return false;
            }

            //copy file back to its original template location so right templates are used for future afds
            try
            {
                if (File.Exists(destinationPath))
                {
                    File.Copy(destinationPath, srcNotebookFile, true);
                }
            }
            catch (Exception fe)
            {
                Logger.LogCategory("File error copying new afd to source template location, ignoring...," + fe.Message, "AFDNOTEEXPORT");
            }

            return true;

        }

        private void SetupVirtualNotebookExport(string destinationPath, string notebookTitle)
        {
            _destinationAFDDocPtr = AFDDocument.Create(destinationPath);

            AFDDocument.SetPatternFilename(_destinationAFDDocPtr, AFP_PATTERN_FILENAME);

            _info = AFDDocument.GetReferenceToInfo(_destinationAFDDocPtr);
            AFDDocumentInfo.setAuthor(_info, AFP_AUTHOR);
            AFDDocumentInfo.setTitle(_info, notebookTitle);
 
            _docs = new Dictionary<string, AFDEvmetixDocumentPtr>();
            _pageindices = new Dictionary<string, int>();
            _images = new Dictionary<string, string>();

            _affcontext = AFDDocument.getFileContext(_destinationAFDDocPtr);

        }

        private void SetupStandardNotebookExport(string srcNotebookFile, string destinationPath)
        {
            //Copy source notebook to target file, this will result in a exact copy
            try
            {
                File.Copy(srcNotebookFile, destinationPath, true);
            }
            catch (Exception)
            {
                Logger.LogCategory("!!! Unable to copy template file for notebook Export, aborting...",LoggerCategory);
                throw;
            }

            //Open from copy if this fails, this may flag a problem with old template, so try a convert (as per previous code)
            try
            {
                _destinationAFDDocPtr = AFDDocument.Open(destinationPath);
            }
            catch (Exception fe)
            {
                Logger.LogCategory("!!! Initial AFD creation failed, may be old template, trying convert...," + fe.Message, LoggerCategory);
                //If convert fails pass the error back, in past it would fall through and export fail anyway
                if (!CreateConvertedAFP(srcNotebookFile, destinationPath))
                    throw;
            }


        }
        
        /// <summary>Creates a new AFP file for the given notebook and prepares to export pages.</summary>
        /// <param name="notebook">The notebook to export.</param>
        /// <param name="destinationPath">The destination to save the AFP (including filename).</param>
        /// <param name="pageNumbers">The top 0 or more pages to export. An empty list will export all known pages, which may be a subset of the full notebook.</param>
        public AFDNotebookExporter(Notebook notebook, string destinationPath, IList<long> pageNumbers)
        {
            _pageNumbers = pageNumbers;
            _notebook = notebook;
            _currentpage = 0;

            //If we cannot delete the target afd then stop
            try
            {
                if (File.Exists(destinationPath))
                    File.Delete(destinationPath);
            }
            catch (Exception)
            {
                Logger.LogCategory("!!! Unable to delete file '" + destinationPath + "', unable to create File for Notebook Export, aborting...", LoggerCategory);
                throw;
            }          

            //If no page numbers provided, export all pages - why, may as well just work them out  apriori
            if ((pageNumbers == null) || (pageNumbers.Count < 1))
            {
                _numofDestinationPages = notebook.ChangedPages.Count;
            }
            else
            {
                _numofDestinationPages = pageNumbers.Count;
            }


            if (notebook.IsVirtual)
                SetupVirtualNotebookExport(destinationPath, notebook.Title);
            else
                SetupStandardNotebookExport(notebook.NotebookTemplateFile, destinationPath);

        }

        private int GetPageNumberForExport()
        {
            if (_pageNumbers != null && _pageNumbers.Count > 0 )
            {
                return (int)_pageNumbers[_currentpage];
            }

            // no page numbers, return the user page number of the current changed page (assume to export all pages)
            int index = 0;
            foreach (Notebook.PageInstance pageInstance in _notebook.ChangedPages)
            {
                if (index++ == _currentpage)
                    return pageInstance.PageNumber;
            }
            return _currentpage;

        }

        private int GetEvmetixPageNumberFromUserPageNumber(int pageNumber)
        {
            int numofcoverpages = AFDDocument.GetNumberOfCoverPages(_destinationAFDDocPtr);
            EvmetixPageOffset = numofcoverpages - 1;
            return pageNumber - 1 + numofcoverpages;
        }

        private void AddStrokesToAFD(IEnumerable<IStroke> strokes, int strokeOffsetX, int strokeOffsetY, long pageAddress)
        {
            AFDStrokeCollectionPtr strokeColl = AFDAreaCollection.createSC();

            foreach (IStroke stroke in strokes)
            {
                //Break this down into native format points
                AFDShapePtr shape = AFDShape.createStroke(stroke.Points.Length);
                for (int i = 0; i < stroke.Points.Length; i++)
                {
                    //We correct points back here to restore them to position on the 8.3 paper, as coordinates were corrected in AFD wrapper.
                    AFDShape.setXY(shape, i, stroke.Points[i].X + strokeOffsetX, stroke.Points[i].Y + strokeOffsetY);
                }
                AFDAreaCollection.addStroke(strokeColl, ref shape, (long)stroke.StartTime);
            }

            try
            {
                AFDDocument.SaveStrokes(_destinationAFDDocPtr, pageAddress, strokeColl, 0x100000650L);
            }
            catch (Exception)
            {
                Logger.LogCategory(string.Format("!!! Error saving strokes to PA = {0}", pageAddress), LoggerCategory);
            }

            AFDAreaCollection.destroy(ref strokeColl);
        }

        private AFDEvmetixDocumentPtr GetSourceDocumentPtr(string fileName)
        {
            AFDEvmetixDocumentPtr sourceptr;
            //only open a new afd if it is not already stored in our ptr list
            if (!_docs.ContainsKey(fileName))
            {
                if (!File.Exists(fileName))
                {
                    Logger.LogCategory("Source AFD '" + fileName + "' cannot be found for afd Creation. Aborting", LoggerCategory);
                    throw new FileNotFoundException(fileName);
                }

                try
                {
                    sourceptr = AFDDocument.OpenReadOnly(fileName);
                }
                catch (Exception fe)
                {
                    Logger.LogCategory("Error opening the Source AFD '" + fileName + "' for processing: " + fe.Message + ". Aborting", LoggerCategory);
                    throw;
                }

                _docs.Add(fileName, sourceptr);
            }
            else
            {
                sourceptr = _docs[fileName];
            }
            return sourceptr;
        }

        private static string CreateUniqueKey(AFDPageTemplatePtr sourcetemplate, string sourceGUID)
        {
            //Use Source file name and source pattern address as key
            //All files are stored in folder based on page number as an identifier
            StringBuilder basepath = new StringBuilder(50);
            AFDPageTemplate.getBasePath(sourcetemplate, basepath, basepath.Capacity);

            return sourceGUID + "-" + basepath;
        }

        private void CopyEvmetixGraphics(AFDEvmetixDocumentPtr pagesourcedoc, string sourceFileName, string destFileName, bool userDataFile)
        {
            EvmetixFilePtr srcafile;
            EvmetixFilePtr destfile;
            if (userDataFile)
            {
                srcafile = AFDDocument.createUserDataFile(pagesourcedoc, sourceFileName);
                destfile = AFDDocument.createUserDataFile(_destinationAFDDocPtr, destFileName);
            }
            else
            {
                srcafile = AFDDocument.createLayoutResource(pagesourcedoc, sourceFileName);
                destfile = AFDDocument.createLayoutResource(_destinationAFDDocPtr, destFileName);
            }

            AFDEvmetixFile.copy(destfile, srcafile);

            AFDEvmetixFile.destroy(ref srcafile);
            AFDEvmetixFile.destroy(ref destfile);
        }

        private void CopyImageElement(AFDEvmetixDocumentPtr pagesourcedoc, string imageName, string sourceNotebookGUID)
        {
            
            string currimage = Path.GetFileNameWithoutExtension(imageName);
            string oldGUID = "!guid";
            string currimagesource = currimage;

            while (_images.TryGetValue(currimage, out oldGUID))
            {
                if (oldGUID == sourceNotebookGUID)
                    break;

                currimage = currimage + "X";
            }

            //This avoids recreating images when exporting strokes from the same notebook more than once during a upload
            //The images are already there, so link multiple source pages using the image
            _images[currimage] =  sourceNotebookGUID;
            if (oldGUID != sourceNotebookGUID)
            {
                //only copy 600 dpi image, having 3 files is confusing
                CopyEvmetixGraphics(pagesourcedoc, currimagesource + ".eps", currimage + ".eps", false);

                //try retro user data...if not there then don't bother copying
                CopyEvmetixGraphics(pagesourcedoc, BACKF + currimagesource + ".jpg", BACKF + currimage + ".jpg", true);

                CopyEvmetixGraphics(pagesourcedoc, BACKF + currimagesource + ".png", BACKF + currimage + ".png", true);
            }

        }

        private void CopyAreasAndGraphics(AFDEvmetixDocumentPtr pagesourcedoc, AFDPageTemplatePtr sourcetemplate, AFDPageTemplatePtr desttemplate, string sourceGUID, ref int strokeOffsetX, ref int strokeOffsetY)
        {
            AFDAreaCollectionPtr sourceareacoll = AFDPageTemplate.loadAreaCollection(sourcetemplate);
            AFDGfxCollectionPtr sourcegfxcoll = AFDPageTemplate.loadGraphicsCollection(sourcetemplate);

            //some degree of effort required to ensure same referenced files are not recreated all the time
            //resulting in too many copies of the same file

            //store used image names - we know this is all used so it must be fully merged
            //graphics, such as stamps must also be iterated through as these are not always stored as images and
            //use named graphics in a graphics collection instead

            AFDGfxEnumeratorPtr gfxEnumerator = AFDGraphicsCollection.ElementIteratorCreate(sourcegfxcoll);
            try
            {
                while (AFDGraphicsCollection.IteratorEnd(gfxEnumerator) == false)
                {
                    long ignoreLocation = -1;
                    AFDGfxElementPtr elt = AFDGraphicsCollection.IteratorGetNextElement(gfxEnumerator, ref ignoreLocation);
                    if (AFDGraphicsElement.getType(elt) == Afd.GraphicsElementType.GFX_IMAGE)
                    {
                        StringBuilder imagename = new StringBuilder(255);
                        AFDGraphicsElement.getImageFilename(elt, imagename, imagename.Capacity);
                        CopyImageElement(pagesourcedoc, imagename.ToString(),sourceGUID);
                    }
                    
                }
            }
            finally
            {
                AFDGraphicsCollection.ElementIteratorDestroy(ref gfxEnumerator);
            }

            GetCropOffset(sourceareacoll, ref strokeOffsetX, ref strokeOffsetY);

            AFDPageTemplate.saveAreaCollection(desttemplate, sourceareacoll);
            AFDAreaCollection.destroy(ref sourceareacoll);

            AFDPageTemplate.saveGraphicsCollection(desttemplate, sourcegfxcoll);
            AFDGraphicsCollection.destroy(ref sourcegfxcoll);
        }

        private void GetEvmetixPageDataForExport(Notebook.PageInstance page, out long pageAddress, ref int strokeOffsetX, ref int strokeOffsetY)
        {
            int evmetixPageNumber = GetEvmetixPageNumberFromUserPageNumber(page.PageNumber);
            pageAddress = AFDDocument.GetPAFromPageAndCopy(_destinationAFDDocPtr, evmetixPageNumber, _notebook.Copy);

            //calculate crop correction from umbrella area collection, only rectangle cropped in virtual notebooks
            //narrated notebooks already have this in their underlying AFD
            AFDPageTemplatePtr destpagetemplate = AFDDocument.GetReferenceToPageTemplate(_destinationAFDDocPtr, evmetixPageNumber);
            AFDAreaCollectionPtr destareacollection = AFDPageTemplate.loadAreaCollection(destpagetemplate);
            GetCropOffset(destareacollection, ref strokeOffsetX, ref strokeOffsetY);

            AFDAreaCollection.destroy(ref destareacollection);

        }

        private void CreatePageDataForExport(Notebook.PageInstance page, out long pageAddress, ref int strokeOffsetX, ref int strokeOffsetY)
        {
            EvmetixPageOffset = 0;

            pageAddress = _currentpage + 1;

            //We need to display Page 2478, not mapped page numbers '1' in the original pattern
            string filename = page.PageTemplate.SourceAFDTemplateFile;
            AFDEvmetixDocumentPtr sourcedoc = GetSourceDocumentPtr(filename);

            int originalpageid = -1;
            int originalpagenum = AFDDocument.GetPageNumberFromAddress(sourcedoc, (long)page.PageAddress, ref originalpageid);
     
            try
            {
                AFDPageTemplatePtr source_template = AFDDocument.GetReferenceToPageTemplate(sourcedoc, originalpagenum);

                //Use Source file name and source pattern address as key
                //All files are stored in folder based on page number as an identifier
                string key = CreateUniqueKey(source_template,page.PageTemplate.SourceNotebookGUID);

                //create a new page template in the destination afd
                AFDDocument.AddPageTemplate(_destinationAFDDocPtr, _currentpage, (int)page.PageTemplate.PageSize.Width, (int)page.PageTemplate.PageSize.Height, true);
                AFDPageTemplatePtr destpagetemplate = AFDDocument.GetReferenceToPageTemplate(_destinationAFDDocPtr, _currentpage);
                
                int oldpageaddress;
                if (_pageindices.TryGetValue(key,out oldpageaddress))
                {
                    //point new page template to existing basepath, page and tpt files
                    AFDPageTemplate.setBasePath(destpagetemplate, "pages/" + oldpageaddress);

                    //remove newly created page file folder, it's not needed anymore.
                    EvmetixFilePtr pagefile = AFDDocument.createFile(_affcontext, "pages/" + _currentpage);
                    try
                    {
                        AFDEvmetixFile.removeRecursive(pagefile);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        AFDEvmetixFile.destroy(ref pagefile);
                    }

                }
                else
                {
                    //copy all areas and graphics from existing page template to new one
                    //if this is key not found then this is a new page template and we must copy it.
                    CopyAreasAndGraphics(sourcedoc, source_template, destpagetemplate,page.PageTemplate.SourceNotebookGUID, ref strokeOffsetX, ref strokeOffsetY);
                    _pageindices[key] = _currentpage;
                }


            }
            catch (Exception)
            {
                Logger.LogError("!!! Error obtaining template for page template " + originalpagenum + ", file '" + page.PageTemplate.SourceAFDTemplateFile + "'.");
            }
        }

        /// <summary>Exports the next page of strokes and page template.</summary>
        /// <remarks>Because the Dot Utility relies on writing one or more stroke points (and mousemoves) before confirming the page, we must call ExportNextPage BEFORE writing that page.</remarks>
        /// <returns>True if there is another page to export.</returns>
        public bool ExportNextPage()
        {
            if (_currentpage >= _numofDestinationPages)
                return false;
            
            
            //Get all strokes across all instances of this template (technically just ChangedPages that match this page)
            // BUT only add for 1 instance, as we cannot save strokes from different pages to same location
            // AFDDocument.SaveStrokes. This happens when saving same page more than once, particularly when saving mixed notebook pages.
            
            long pageAddress;
            int strokeOffsetX = 0;
            int strokeOffsetY = 0;

            int currpageno = GetPageNumberForExport();
            
            if (_notebook.IsVirtual)
            {
                pageAddress = 0;
                foreach (Notebook.PageInstance pageInstance in _notebook.ChangedPages)
                {
                    //Uses user page numbers to match - as GetPageNumber returns the array no, not the pagenumber as being exported to the file
                    if (pageInstance.PageNumber == currpageno)
                    {
                        
                        CreatePageDataForExport(pageInstance, out pageAddress, ref strokeOffsetX, ref strokeOffsetY);

                        AddStrokesToAFD(pageInstance.Strokes, strokeOffsetX, strokeOffsetY, pageAddress);
                        break;
                    }
                }
            }
            else
            {
                foreach (Notebook.PageInstance pageInstance in _notebook.ChangedPages)
                {
                    //Uses user page numbers to match - as GetPageNumber returns the array no, not the pagenumber as being exported to the file
                    if (pageInstance.PageNumber == currpageno)
                    {
                        GetEvmetixPageDataForExport(pageInstance, out pageAddress, ref strokeOffsetX, ref strokeOffsetY);

                        AddStrokesToAFD(pageInstance.Strokes, strokeOffsetX, strokeOffsetY, pageAddress);
                        break;
                    }
                }
            }

           
            _currentpage++;
            _currentUserpage++;
            return true;

        }
        
        /// <summary>Saves and closes the exported document.</summary>
        /// <remarks>Do not call ExportNextPage after calling this method.</remarks>
        public string SaveAndClose()
        {

            string guidstring = string.Empty;
            if (_notebook.IsVirtual)
            {

                //add and extra page for virtual notebooks, there is an extra page added for narrateds to allow for opening with controls.
                AFDDocument.AddPARange(_destinationAFDDocPtr, 1L, _numofDestinationPages + 1);

                long notebookGuid = AFDDocument.CalculateGUID(_destinationAFDDocPtr);
                AFDDocumentInfo.setGUID(_info, "0x" + notebookGuid.ToString("x"));

                guidstring = "0x" + notebookGuid.ToString("x");

                //close all afds (source notebooks) we're finally done with them.
                foreach (KeyValuePair<string, AFDEvmetixDocumentPtr> pair in _docs )
                {
                    AFDEvmetixDocumentPtr sourceAFDDocPtr = pair.Value;
                    AFDDocument.Close(ref sourceAFDDocPtr);
                    
                }
            }

            AFDDocument.Save(_destinationAFDDocPtr);
            AFDDocument.Close(ref _destinationAFDDocPtr);
            
            return guidstring;
        }



        /// <summary>Get the offset for a given AreaCollection.</summary>
        /// <remarks>Used for AFDPage and AFDBasepath.</remarks>
        private static void GetCropOffset(AFDAreaCollectionPtr ac, ref int x, ref int y)
        {
            x = 0; y = 0;
            AFDShapeIteratorPtr shapeIt = AFDAreaCollection.iteratorCreate(ac);
            try
            {
                while (AFDAreaCollection.iteratorEnd(shapeIt) == false)
                {
                    ulong featureLevel = 0;
                    AFDShapePtr shape = AFDAreaCollection.iteratorGetNextShape(shapeIt, ref featureLevel);

                    if (((featureLevel >> 8) & 0xFFFF) == 0)
                    {
                        short dtx = 0; ushort dty = 0;
                        AFDShape.getXYFD(shape, 0, ref x, ref y, ref dtx, ref dty);
                    }
                }
            }
            finally
            {
                AFDAreaCollection.iteratorDestroy(ref shapeIt);
            }
        }

        #endregion
    }

}
