using System.Drawing;

namespace com.Quabenor.Desktop.Resources.Art
{
    /// <summary>
    /// The program's pictures. Their artwork is not in the tree: each is a blank placeholder image.
    /// </summary>
    internal static class Art
    {
        internal static Bitmap ArrowDownBlue { get { return Blank(16); } }

        internal static Bitmap AudioPaused { get { return Blank(16); } }

        internal static Bitmap AudioPlaying { get { return Blank(16); } }

        internal static Bitmap CheckMark { get { return Blank(16); } }

        internal static Bitmap Lock { get { return Blank(16); } }

        internal static Bitmap PageViewerActive { get { return Blank(16); } }

        internal static Bitmap connected { get { return Blank(16); } }

        internal static Bitmap paper_products { get { return Blank(48); } }

        internal static Bitmap archived_paper_products { get { return Blank(48); } }

        internal static Bitmap emptypage { get { return Blank(128); } }

        internal static Bitmap splash_screen_v1k { get { return Blank(256); } }

        internal static Icon DesktopIcon { get { return Icon.FromHandle(Blank(32).GetHicon()); } }

        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }
    }
}
