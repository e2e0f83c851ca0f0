/*
 * Wraps the native graphics collection and its element enumerator: ElementIteratorCreate opens an
 * enumerator over a collection, IteratorEnd and IteratorGetNextElement walk it, and
 * ElementIteratorDestroy and destroy release the enumerator and the collection. Zero handles from
 * the create and next-element calls become Win32Exceptions built from the native last error.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    ///<summary>
    // Static methods for wrapping the GraphicsCollection objects that are part of
    // PageTemplate objects
    // 
    // Purpose : Operations on the afdcore object - GraphicsCollection & GraphicsEnumerator
    // History : Version 1.0, Created: 20 Oct. 2005
    ///</summary>

    internal static class AFDGraphicsCollection{

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void gfxcDestroy(ref AFDGfxCollectionPtr aC);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDGfxEnumeratorPtr gfxcElementIteratorCreate( AFDGfxCollectionPtr gfxCollectionSrc);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void gfxcElementIteratorDestroy( ref AFDGfxEnumeratorPtr gfxEnumeratorSrc);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool gfxcIteratorEnd( AFDGfxEnumeratorPtr gfxIterator);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDGfxElementPtr gfxcIteratorGetNextElement( AFDGfxEnumeratorPtr gfxIterator,
            ref System.Int64 elementID);

        /// <summary>
        /// No check follows the native destroy, unlike ElementIteratorDestroy.
        /// </summary>
        internal static void destroy(ref AFDGfxCollectionPtr gc){
            gfxcDestroy( ref gc);
        }

        internal static AFDGfxEnumeratorPtr ElementIteratorCreate( AFDGfxCollectionPtr gfxCollectionSrc){
            AFDGfxEnumeratorPtr retVal = gfxcElementIteratorCreate(gfxCollectionSrc);
            if( retVal == IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return retVal;
        }

        /// <summary>
        /// The handle passed by ref should be zero after the native destroy; if it is still set,
        /// the destroy counts as failed and the native last error is raised as a Win32Exception.
        /// </summary>
        internal static void ElementIteratorDestroy(ref AFDGfxEnumeratorPtr gfxEnumeratorSrc){
            gfxcElementIteratorDestroy( ref gfxEnumeratorSrc);
            if( gfxEnumeratorSrc!= IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
        }

        /// <summary>
        /// A zero enumerator counts as exhausted without calling into the native library.
        /// </summary>
        internal static bool IteratorEnd(AFDGfxEnumeratorPtr gfxIterator){
            if(gfxIterator.typedPointer == IntPtr.Zero)
                return true;
            return gfxcIteratorEnd( gfxIterator);
        }

        /// <summary>
        /// Writes the element's id into elementID and returns its handle; a zero handle throws, so
        /// check IteratorEnd before each call.
        /// </summary>
        internal static AFDGfxElementPtr IteratorGetNextElement(AFDGfxEnumeratorPtr gfxIterator, ref Int64 elementID){
            AFDGfxElementPtr retVal =  gfxcIteratorGetNextElement(gfxIterator, ref elementID);
            if( retVal == IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return retVal;
        }
    }
}
