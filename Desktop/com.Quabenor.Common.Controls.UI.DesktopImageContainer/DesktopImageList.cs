using System.Collections.Generic;
using System.Drawing;

namespace com.Quabenor.Common.Controls.UI.DesktopImageContainer
{
    /// <summary>
    /// Thumbnail images by key, at their own sizes (unlike an ImageList).
    /// </summary>
    public class DesktopImageList : Dictionary<string, Image>
    {
    }
}
