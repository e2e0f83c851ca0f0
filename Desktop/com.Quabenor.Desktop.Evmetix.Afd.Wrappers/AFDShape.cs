/*
 * Wraps the native shape calls that create a stroke with a given number of vertices, report a
 * shape's type and vertex count, and read or write single vertex coordinates. The native side
 * stores x and y as unsigned 16-bit values, so getXYFD widens them to int and setXY narrows ints
 * back down.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    ///<summary>
    /// Static methods for a Shape structure that is part of Afi Document
    ///
    /// Purpose : Operations on the afdcore object - a shape.
    /// History : Version 1.0, 18 October 2005
    ///</summary>
    internal sealed class AFDShape
    {
        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern AFDShapePtr shpCreateStroke(int numvertices, byte vertextype);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int shpGetType(AFDShapePtr shape);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern int shpGetNbrVertices(AFDShapePtr shape);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void shpGetXYFD(AFDShapePtr shape, int index, ref System.UInt16 x, ref System.UInt16 y, ref System.Int16 f, ref System.UInt16 d);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern void shpSetXY(AFDShapePtr shape, int index, System.UInt16 x, System.UInt16 y);

        /// <summary>
        /// Passes numvertices with a fixed vertex type of 1; a zero handle throws a Win32Exception
        /// built from the native last error.
        /// </summary>
        internal static AFDShapePtr createStroke(int numvertices){
            AFDShapePtr shape = shpCreateStroke(numvertices, 1);
            if ( shape == IntPtr.Zero ){
                int lastError = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            return shape;
        }

        internal static int getType(AFDShapePtr shape){
            int val = shpGetType(shape);
            return val;
        }

        internal static int getNbrVertices(AFDShapePtr shape){
            int val = shpGetNbrVertices(shape);
            return val;
        }

        /// <summary>
        /// x and y are read into ushort locals and then widened, so they always fall in 0 to 65535;
        /// f and d pass straight through by ref.
        /// </summary>
        internal static void getXYFD(AFDShapePtr shape, int index, ref int x, ref int y, ref System.Int16 f, ref System.UInt16 d){
            System.UInt16 xUint = 0;
            System.UInt16 yUint = 0;
            shpGetXYFD(shape, index, ref xUint, ref yUint, ref f, ref d);
            x = (int)xUint;
            y = (int)yUint;
        }

        /// <summary>
        /// In an unchecked context, the casts to ushort keep only the low 16 bits: x = 70000
        /// becomes 4464 and x = -1 becomes 65535, and no exception is raised.
        /// </summary>
        internal static void setXY(AFDShapePtr shape, int index, int x, int y){
            shpSetXY(shape, index, (ushort)x, (ushort)y);
        }
    }
}
