/*
 * Wraps a native document library's info getters and setters for the rest of this assembly, and
 * keeps no state between calls. Each internal static method forwards its arguments to one P/Invoke
 * entry point and returns the native bool unchanged. Getters fill a caller-supplied StringBuilder,
 * and setters pass a string. Every entry point takes an AFDDocumentInfoPtr obtained elsewhere, for
 * example from AFDDocument.GetReferenceToInfo.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    /// <summary>
    /// Wrapper functions for the AFDDocument classes var functions
    /// </summary>
    internal sealed class AFDDocumentInfo
    {
        /// <summary>
        /// Every import below resolves against this one library name. If the file cannot be found,
        /// a DllNotFoundException surfaces at the first call, not when the class loads.
        /// </summary>
        private const string AFDDocumentLibraryName = "afpdocument_win32_dyn_2.5.0.0_20.dll";

        /// <summary>
        /// SetLastError lets a caller read the native error with Marshal.GetLastWin32Error after a
        /// false result. CharSet.Ansi makes text cross the boundary as single-byte characters.
        /// </summary>
        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diGetAFDVersion(AFDDocumentInfoPtr documentInfo, StringBuilder result,
                                                    int buffersize);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diGetInfoVersion(AFDDocumentInfoPtr documentInfo, StringBuilder result,
                                                    int buffersize);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diGetGUID(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diGetTitle(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diGetAuthor(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);

        /// <summary>
        /// The setters' strings are converted to the system ANSI code page, so characters outside
        /// it are not kept as written.
        /// </summary>
        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diSetGUID(AFDDocumentInfoPtr documentInfo, string guid);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diSetAuthor(AFDDocumentInfoPtr documentInfo, string author);

        [DllImport(AFDDocumentLibraryName, SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool diSetTitle(AFDDocumentInfoPtr documentInfo, string title);


        /// <summary>
        /// The native side writes into the StringBuilder's buffer, so buffersize must not exceed
        /// resultString.Capacity; the converter, for example, passes new StringBuilder(255) with
        /// 255. The result is not checked here, so a false return leaves the builder's contents
        /// unreliable.
        /// </summary>
        internal static bool getAFDVersion(AFDDocumentInfoPtr documentInfo, StringBuilder resultString, int buffersize)
        {
            bool retVal = diGetAFDVersion(documentInfo, resultString, buffersize);
            
            return retVal;
        }

        internal static bool getInfoVersion(AFDDocumentInfoPtr documentInfo, StringBuilder resultString, int buffersize)
        {
            bool retVal = diGetInfoVersion(documentInfo, resultString, buffersize);
            
            return retVal;
        }

        internal static bool getGUID(AFDDocumentInfoPtr documentInfo, StringBuilder resultString, int buffersize)
        {
            bool retVal = diGetGUID(documentInfo, resultString, buffersize);
            
            return retVal;
        }

        internal static bool getTitle(AFDDocumentInfoPtr documentInfo, StringBuilder resultString, int buffersize)
        {
            bool retVal = diGetTitle(documentInfo, resultString, buffersize);
            
            return retVal;
        }

        internal static bool getAuthor(AFDDocumentInfoPtr documentInfo, StringBuilder resultString, int buffersize)
        {
            bool retVal = diGetAuthor(documentInfo, resultString, buffersize);
            
            return retVal;
        }

        /// <summary>
        /// Setters hand back the native success flag without inspecting it.
        /// </summary>
        internal static bool setAuthor(AFDDocumentInfoPtr documentInfo, string author)
        {
            return diSetAuthor(documentInfo, author);
        }

        internal static bool setTitle(AFDDocumentInfoPtr documentInfo, string title)
        {
            return diSetTitle(documentInfo, title);
        }

        internal static bool setGUID(AFDDocumentInfoPtr documentInfo, string guid)
        {
            return diSetGUID(documentInfo, guid);
        }
    }
}
