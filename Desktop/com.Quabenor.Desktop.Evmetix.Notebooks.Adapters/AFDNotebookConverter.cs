using System;
using System.Text;
using com.Quabenor.Desktop.Evmetix.Afd.Wrappers;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Evmetix.Notebooks.Adapters
{
    /// <summary>AFD Notebook data converter</summary>
    
    //COnverts Notebook afd's to new AFP format used by live sync.
    public class AFDNotebookConverter
    {
        
        /// <summary>convert afd to current version</summary>
        public static bool ConvertToCurrentVersion(string sourceAFD, string destinationAFD)
        {

            AFDEvmetixDocumentPtr src = AFDDocument.OpenReadOnly(sourceAFD);
            AFDDocumentInfoPtr inf = AFDDocument.GetReferenceToInfo(src);
            StringBuilder sb = new StringBuilder(255);
            AFDDocumentInfo.getAFDVersion(inf,sb,255);
            AFDDocument.Close(ref src);

            Logger.LogCategory("Transferred AFD '" + sourceAFD + "' is version '" + sb.ToString()+ "'", "AFDCONVERTOR");

            //already latest version, no conversion required, so no destination file will exist.
            if (sb.ToString().Equals("2.5"))
            {
                Logger.LogCategory("No conversion required for afd '" + sourceAFD + "'", "AFDCONVERTOR");
                return false;
            }
            else
            {
                Logger.LogCategory("Converting AFD '" + sourceAFD + "' to latest AFP version, saving file '" + destinationAFD + ".tmp'.", "AFDCONVERTOR");
                return AFDDocument.ConvertToCurrent(sourceAFD, destinationAFD);
            }
        }

        public static bool StripStrokes(string sourceAFD)
        {

            AFDEvmetixDocumentPtr src = AFDDocument.Open(sourceAFD);
            AFFileContextPtr ac = AFDDocument.getFileContext(src);
            
            //delete stroke dots folder containing all strokes from src
            EvmetixFilePtr af = AFDDocument.createFile(ac,"data");
            bool ret = AFDEvmetixFile.removeRecursive(af) == 0;

            AFDDocument.Save(src);
            AFDDocument.Close(ref src);
            return ret;
        }
        
    }


}
