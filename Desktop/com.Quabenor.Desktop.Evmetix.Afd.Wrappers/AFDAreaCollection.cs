/*
 * Wraps the native area and stroke collection functions in internal static methods that create,
 * fill, walk, merge and release the collections. The create and iterator methods turn a zero
 * native handle into a Win32Exception that carries the error the native call recorded. Walking a
 * collection follows a set order: call iteratorCreate, then call iteratorEnd before each
 * iteratorGetNextShape or iteratorGetNextStroke, then call iteratorDestroy.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    ///<summary>
    /// Static method class for wrapping functions that operate on the Area and Stroke Collections.
    /// This class has been created to provide a managed wrapper around unmanaged code.
    /// 
    /// Purpose : Operations on the afdcore object - Area and Stroke Collections
    /// History : Version 1.0, 19 October 2005
    ///</summary>
    internal sealed class AFDAreaCollection
    {
        /// <summary>
        /// Every import sets SetLastError, so the error code the native function records is still
        /// there for Marshal.GetLastWin32Error once control is back in managed code.
        /// </summary>
        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDAreaCollectionPtr acCreate();

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDStrokeCollectionPtr stcCreate();

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void acDestroy(ref AFDAreaCollectionPtr aC);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void stcDestroy(ref AFDStrokeCollectionPtr aC);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int acGetNumberOfShapes(AFDAreaCollectionPtr aC);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool acAddShape(AFDAreaCollectionPtr aC, ref AFDShapePtr shape, long shapeId);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool stcAddStroke(AFDStrokeCollectionPtr sc, ref AFDShapePtr shape, long time);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDShapeIteratorPtr acIteratorCreate(AFDAreaCollectionPtr aC);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void acIteratorDestroy(ref AFDShapeIteratorPtr sI);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern IntPtr acIteratorGetNext(AFDShapeIteratorPtr sI, ref ulong shapeId);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int arGetShape(IntPtr area, ref AFDShapePtr outptr);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool acIteratorEnd(AFDShapeIteratorPtr sI);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void acMerge(AFDAreaCollectionPtr target, ref AFDAreaCollectionPtr source);


        /// <summary>
        /// A zero handle from the native side is raised as a Win32Exception, so callers never
        /// receive a zero collection handle from this method; release the handle with destroy.
        /// </summary>
        internal static AFDAreaCollectionPtr create(){
            AFDAreaCollectionPtr ptr =  acCreate();
            if ( ptr== IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return ptr;
        }

        /// <summary>
        /// Uses the same zero-handle check as create, for a stroke collection; release it with the
        /// destroy overload that takes a stroke collection.
        /// </summary>
        internal static AFDStrokeCollectionPtr createSC(){
            AFDStrokeCollectionPtr ptr =  stcCreate();
            if ( ptr== IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return ptr;
        }

        /// <summary>
        /// The handle is passed by ref so the native destroy can update the caller's variable;
        /// nothing is checked afterwards.
        /// </summary>
        internal static void destroy(ref AFDAreaCollectionPtr aC){
            acDestroy( ref aC);
        }
        internal static void destroy(ref AFDStrokeCollectionPtr sc){
            stcDestroy( ref sc);
        }

        internal static int getNumberOfShapes(AFDAreaCollectionPtr aC){
            int ret;
            ret =  acGetNumberOfShapes(aC);
            return ret;
        }

        /// <summary>
        /// The shape is passed by ref so the native side can update the caller's handle; the
        /// boolean result is returned, not thrown, so callers must check it.
        /// </summary>
        internal static bool addShape(AFDAreaCollectionPtr aC, ref AFDShapePtr shape, long shapeId){
            return acAddShape(aC, ref shape, shapeId);
        }

        internal static bool addStroke(AFDStrokeCollectionPtr sc, ref AFDShapePtr shape, long time){
            return stcAddStroke(sc, ref shape, time);
        }

        internal static AFDShapeIteratorPtr iteratorCreate(AFDAreaCollectionPtr aC){
            AFDShapeIteratorPtr ptr = acIteratorCreate(aC);
            if ( ptr==IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return ptr;
        }

        internal static void iteratorDestroy(ref AFDShapeIteratorPtr sI){
            acIteratorDestroy( ref sI);
        }

        /// <summary>
        /// Works in two native steps: acIteratorGetNext returns the next area entry and writes its
        /// id into shapeId, then arGetShape takes the shape handle out of that entry. A zero entry
        /// and a nonzero arGetShape status both become Win32Exceptions, so check iteratorEnd before
        /// each call.
        /// </summary>
        internal static AFDShapePtr iteratorGetNextShape(AFDShapeIteratorPtr sI, ref System.UInt64 shapeId){
            IntPtr area =  acIteratorGetNext(sI, ref shapeId);
            if( area == IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            // Starts as a zero handle and is filled in by arGetShape through ref; a status of 0
            // from arGetShape is success.
            AFDShapePtr shape = (AFDShapePtr)IntPtr.Zero;
            if( arGetShape(area, ref shape) != 0){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }

            return shape;
        }

        /// <summary>
        /// Takes the same two steps as iteratorGetNextShape, and the id the native iterator writes
        /// lands in time.
        /// </summary>
        internal static AFDStrokePtr iteratorGetNextStroke(AFDShapeIteratorPtr sI, ref System.UInt64 time){
            IntPtr area =  acIteratorGetNext(sI, ref time);
            if( area == IntPtr.Zero){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            AFDShapePtr shape = (AFDShapePtr)IntPtr.Zero;
            if(  arGetShape(area, ref shape) != 0){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }

            // The shape handle is converted to a raw IntPtr and then to a stroke handle, so the
            // same native pointer comes back under the stroke type.
            return (AFDStrokePtr)(IntPtr)shape;
        }

        /// <summary>
        /// A zero typedPointer counts as already at the end and skips the native call, so a loop
        /// over an iterator handle that holds zero stops at once.
        /// </summary>
        internal static bool iteratorEnd(AFDShapeIteratorPtr sI){
            if(sI.typedPointer == IntPtr.Zero)
                return true;
            bool bRet = acIteratorEnd(sI);
            return bRet;
        }

        /// <summary>
        /// source is passed by ref to the local parameter, so anything the native merge writes back
        /// to that handle stays inside this method and the caller's variable keeps its value.
        /// </summary>
        internal static void Merge(AFDAreaCollectionPtr target, AFDAreaCollectionPtr source){
            acMerge(target, ref source);
        }
    }
}
