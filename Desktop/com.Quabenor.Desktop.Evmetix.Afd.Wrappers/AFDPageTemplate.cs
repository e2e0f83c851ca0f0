/*
 * Wraps the native page template calls that load and save its graphics and area collections, read
 * its width, height, page number and pattern flag, and get or set its base path. Each method
 * forwards to one native import and returns the result with no checks or exceptions, so zero
 * handles and false results reach the caller unchanged. A loaded collection handle can be walked
 * with AFDAreaCollection or AFDGraphicsCollection and written back with the matching save method.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    ///<summary>
    /// Static method class for wrapping functions that operate on the PageTemplate structure.
    /// This class has been created to provide a managed wrapper around unmanaged code.
    /// 
    /// Purpose : Operations on the afdcore object - PageTemplate
    /// History : Version 1.0, 19 October 2005
    ///</summary>
    internal sealed class AFDPageTemplate
    {
        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDGfxCollectionPtr ptLoadGraphicsCollection(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool ptSaveGraphicsCollection(AFDPageTemplatePtr pT, AFDGfxCollectionPtr gfxc);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDAreaCollectionPtr ptLoadAreaCollection(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool ptSaveAreaCollection(AFDPageTemplatePtr pT, AFDAreaCollectionPtr areac);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int ptGetWidth(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int ptGetHeight(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int ptGetPageNbr(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool ptHasPattern(AFDPageTemplatePtr pT);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool ptGetBasePath(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool ptSetBasePath(AFDPageTemplatePtr pT, [MarshalAs(UnmanagedType.LPStr)] string path);

        /// <summary>
        /// A zero handle is returned, not thrown, unlike the create methods in the collection
        /// wrappers, so callers must test it before they start an iterator on it.
        /// </summary>
        internal static AFDGfxCollectionPtr loadGraphicsCollection(AFDPageTemplatePtr pT){
            AFDGfxCollectionPtr gfxc =  ptLoadGraphicsCollection(pT);
            return gfxc;
        }

        internal static bool saveGraphicsCollection(AFDPageTemplatePtr pT, AFDGfxCollectionPtr gfxc){
            return ptSaveGraphicsCollection(pT, gfxc);
        }

        /// <summary>
        /// As with loadGraphicsCollection, the area collection handle comes back unchecked.
        /// </summary>
        internal static AFDAreaCollectionPtr loadAreaCollection(AFDPageTemplatePtr pT){
            AFDAreaCollectionPtr ac =  ptLoadAreaCollection(pT);
            return ac;
        }

        /// <summary>
        /// A false result is returned, not thrown; because the import sets SetLastError, the caller
        /// can still read Marshal.GetLastWin32Error straight after this call.
        /// </summary>
        internal static bool saveAreaCollection(AFDPageTemplatePtr pT, AFDAreaCollectionPtr areac){
            return ptSaveAreaCollection(pT,areac);
        }

        /// <summary>
        /// Width, height and page number come straight from the native calls with no range or error
        /// check.
        /// </summary>
        internal static int getWidth(AFDPageTemplatePtr pT){
            int retWidth = ptGetWidth(pT);
            return retWidth;
        }

        internal static int getHeight(AFDPageTemplatePtr pT){
            int retHeight = ptGetHeight(pT);
            return retHeight;
        }

        internal static int getPageNbr(AFDPageTemplatePtr pT){
            int pageNbr = ptGetPageNbr(pT);
            return pageNbr;
        }

        internal static bool hasPattern(AFDPageTemplatePtr pT){
            return ptHasPattern(pT);
        }

        /// <summary>
        /// The native side fills fileNameBuf as an ANSI string, and sizeBuf is passed with it as
        /// the buffer size, so it should match the builder's capacity, for example new
        /// StringBuilder(256) with sizeBuf 256.
        /// </summary>
        internal static bool getBasePath(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf){
            bool bRet = ptGetBasePath(pT, fileNameBuf, sizeBuf);
            return bRet;
        }

        /// <summary>
        /// newpath is marshaled as a null-terminated ANSI string, so characters outside the system
        /// ANSI code page are converted lossily before the native side receives them.
        /// </summary>
        internal static bool setBasePath(AFDPageTemplatePtr pT, string newpath){
            bool bRet = ptSetBasePath(pT, newpath);
            return bRet;
        }
    }
}
