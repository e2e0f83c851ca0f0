using System;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Desktop.DesktopSettings;

namespace com.Quabenor.Desktop.Views.Highlights 
{
  using Pen = System.Drawing.Pen;
  public static class Highlights
  {
    #region Highlight Objects

    public static Pen DefaultStrokePen
    {
      get
      {
        return new Pen(UserSettings.Instance.NotebookAndPage.DefaultStrokeColor)
        {
          Width = 1.5f,
          EndCap = System.Drawing.Drawing2D.LineCap.Round,
          StartCap = System.Drawing.Drawing2D.LineCap.Round,
          LineJoin = System.Drawing.Drawing2D.LineJoin.Round,
          MiterLimit = 2.0f
        };
      }
    }

    //return a thin, dark, pen that can be used with the hit area SwapPen
    public static Pen DefaultTabStrokePen
    {
      get
      {
        return new Pen(UserSettings.Instance.NotebookAndPage.DefaultStrokeColor)
        {
          Color = ControlPaint.Light(UserSettings.Instance.NotebookAndPage.DefaultStrokeColor, 1.05f),
          Width = 0.1f,
          EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor,
          StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor,
          LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped,
          MiterLimit = 0.1f
        };
      }
    }

    /// <summary>
    /// A HitArea used for inactively playing PR highlights 
    /// </summary>
    public class PaperReplayInactiveHighlight : PointHighlightArea
    {
      public static String PaperReplayInactiveID = "PRINACTIVE";

      public override string GetBaseHighlightID()
      {
        return PaperReplayInactiveID;
      }
      public PaperReplayInactiveHighlight(string inactiveID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (inactiveID == null)
        {
          throw new ArgumentNullException("inactiveID");
        }
        BuildID(inactiveID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {
        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.InactivePRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1000;
      }
    }

    /// <summary>
    /// A HitArea used for actively playing PR highlights (Foreground)
    /// </summary>
    public class PaperReplayPlayingForeground : PointHighlightArea
    {
      public static String PaperReplayPlayingForegroundID = "PRSTROKE";

      public override string GetBaseHighlightID()
      {
        return PaperReplayPlayingForegroundID;
      }

      public PaperReplayPlayingForeground(string playID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (playID == null)
        {
          throw new ArgumentNullException("playID");
        }
        BuildID(playID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {

        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.ActivePlayingForegroundPRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1110;
      }
    }

    /// <summary>
    /// A HitArea used for actively playing PR highlights (Background)
    /// </summary>
    public class PaperReplayPlayingBackground : PointHighlightArea
    {
      public static String PaperReplayPlayingBackgroundID = "PRSTROKEBACK";

      public override string GetBaseHighlightID()
      {
        return PaperReplayPlayingBackgroundID;
      }

      public PaperReplayPlayingBackground(string playID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (playID == null)
        {
          throw new ArgumentNullException("playID");
        }
        BuildID(playID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {

        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.ActivePlayingBackgroundPRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1100;
      }
    }

    /// <summary>
    /// A HitArea used for inactively playing PR highlights 
    /// </summary>
    public class PaperReplayInactiveAnnotationHighlight : PointHighlightArea
    {
      public static String PaperReplayInactiveID = "PRAnnotationINACTIVE";

      public override string GetBaseHighlightID()
      {
        return PaperReplayInactiveID;
      }
      public PaperReplayInactiveAnnotationHighlight(string inactiveID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (inactiveID == null)
        {
          throw new ArgumentNullException("inactiveID");
        }
        BuildID(inactiveID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {
        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.InactiveAnnotPRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1001;
      }
    }

    /// <summary>
    /// A HitArea used for actively playing PR highlights (Foreground)
    /// </summary>
    public class PaperReplayAnnotationPlayingForeground : PointHighlightArea
    {
      public static String PaperReplayPlayingForegroundID = "PRAnnotationSTROKE";

      public override string GetBaseHighlightID()
      {
        return PaperReplayPlayingForegroundID;
      }

      public PaperReplayAnnotationPlayingForeground(string playID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (playID == null)
        {
          throw new ArgumentNullException("playID");
        }
        BuildID(playID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {

        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.ActiveAnnotPlayingForegroundPRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1111;
      }
    }

    /// <summary>
    /// A HitArea used for actively playing PR highlights (Background)
    /// </summary>
    public class PaperReplayAnnotationPlayingBackground : PointHighlightArea
    {
      public static String PaperReplayPlayingBackgroundID = "PRAnnotationSTROKEBACK";

      public override string GetBaseHighlightID()
      {
        return PaperReplayPlayingBackgroundID;
      }

      public PaperReplayAnnotationPlayingBackground(string playID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (playID == null)
        {
          throw new ArgumentNullException("playID");
        }
        BuildID(playID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {

        // THis changes the default color to the respective pr colors
        Pen tabStrokePen = (Pen)Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = UserSettings.Instance.Recordings.ActiveAnnotPlayingBackgroundPRColor;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1101;
      }
    }

    /// <summary>
    /// A seaerch pattern highilight object
    /// </summary>
    public class SearchResult : PointHighlightArea
    {
      public static String SearchID = "SEARCH";

      public SearchResult(string searchID, int? startPoint, int? endPoint)
          : base(startPoint, endPoint)
      {
        if (searchID == null)
        {
          throw new ArgumentNullException("searchID");
        }
        BuildID(searchID);
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {
        Pen tabStrokePen = (Pen) Highlights.DefaultStrokePen.Clone();
        tabStrokePen.Color = Color.FromArgb(100, 255, 184, 0);
        tabStrokePen.Width = 7f;
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 700;
      }


      public override string GetBaseHighlightID()
      {
        return SearchID;
      }
    }

		/// <summary>
		/// This should be triggered when tabs are clicked.  This way the tab is highlighted.
		/// </summary>
    public class SearchResultTab : SearchResult
    {

      public SearchResultTab(string searchID, int? startPoint, int? endPoint)
        : base(searchID, startPoint, endPoint)
      {
      }

      /// <summary>
      /// This method will reset the highlight area's pen to
      /// the default
      /// </summary>
      public override void ResetHighlight()
      {

        Pen tabStrokePen = (Pen)Highlights.DefaultTabStrokePen.Clone();
        tabStrokePen.Width = 20f;
        tabStrokePen.Color = Color.FromArgb(255, 255, 184, 0);
        this.HighlightPen = tabStrokePen;
        this.ZOrder = 1300;

      }
    }
    #endregion
  }
}
