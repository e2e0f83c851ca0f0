using System.Runtime.InteropServices;
using System.Text;

namespace com.Quabenor.Desktop.Evmetix.Afd.Wrappers
{
    ///<summary>
    // Static methods for wrapping the elements of a GraphicsCollection
    ///</summary>
    internal static class AFDGraphicsElement{

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern GraphicsElementType gfxeGetType(AFDGfxElementPtr element);

        [DllImport(AFDCommon.AFP_DOCUMENT_DLL_NAME, SetLastError=true, CharSet=CharSet.Ansi)]
        static extern bool gfxeGetImageFilename(AFDGfxElementPtr element, StringBuilder fileNameBuf, int sizeBuf);

        internal static GraphicsElementType getType(AFDGfxElementPtr element){
            return gfxeGetType(element);
        }

        internal static bool getImageFilename(AFDGfxElementPtr element, StringBuilder fileNameBuf, int sizeBuf){
            return gfxeGetImageFilename(element, fileNameBuf, sizeBuf);
        }
    }
}
