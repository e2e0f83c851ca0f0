/*
 * Enumerations for shape kinds, graphics element kinds, a document type and a document open mode;
 * shape and element values are consecutive integers from zero.
 */
namespace com.Quabenor.Desktop.Evmetix.Afd
{
    public enum ShapeType
    {
        SHP_POINT = 0, 
        SHP_LINESEGMENT, 
        SHP_RECTANGLE, 
        SHP_ELLIPSE, 
        SHP_POLYGON, 
        SHP_POLYLINE, 
        SHP_STROKE, 
        SHP_COMPOSITE
    }

    public enum GraphicsElementType
    {
        GFX_GRAPHICS=0,
        GFX_TEXT,
        GFX_IMAGE,
        GFX_BOX,
        GFX_PIDGETBOX,
        GFX_RGBCOLOR,
        GFX_CMYKCOLOR,
        GFX_SCALE,
        GFX_DRAWINGAREA,
        GFX_PATTERN,
        GFX_PIDGET,
        GFX_CLEARPATTERN,
        GFX_DOTCODE,
        /// <summary>
        /// The explicit 13 equals the implicit value that would follow GFX_DOTCODE (12), so the
        /// numbering stays unbroken.
        /// </summary>
        GFX_NONE=13
    }

    public enum DocType
    {
        EVMETIX_DOCTYPE_PAGENOTE
    }

    public enum DocOpenMode
    {
        EVMETIX_DOC_OPEN_READ_ONLY_XML_PTEMPLATES
    }
}
