using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace com.Quabenor.Common.Controls.UI
{
   /*
    * Since vista was designed with touch controls in mind, vista style listviews will no longer show selections properly
    * when a control isn't focused, such as users like to create applications where they have a listview on a first form,
    * and an another options view on another form, and they'll will leave the listview in a mode where it shows not detailed items
    * but container things and groups of items. These two things conflict, because items can only exist within groups, and
    * groups cannot be expanded. So when you switch to the explorer theme the group headers gain a plus and minus symbol which
    * when clicked expands/collapses the group. Great! Unfortunately those little glyphs are hard to get to, and they're not
    * noticable that they exist, and actually block off part of the header for some reason. The client requested vista style
    * listviews with blue highlighted selections. This is that custom listview with fixing for the above mentioned problems.
    * To fix it, we detect selection loss, and reinstate it to the ListView. Its a hack but it makes it look decent. To fix the collapse
    * problem, we hook the group insertion message and set the state to .collapsible, which makes the entire
    * group header clickable and uses the entire space, not a tiny part of the end of it.
    */

   public class CollapsibleListView : ListView
   {
      // True if a selection is being restored, prevent re-entrancy
      bool mBusy;

      public CollapsibleListView()
         : base()
      {
         DoubleBuffered = true;
         OwnerDraw = true;
      }
      #region Hide selection hack
      // Kludge to prevent the Windows Vista look when the user uses the arrow keys
      private void FixupSelection(object sender, ListViewItemSelectionChangedEventArgs e)
      {
         ListView lv = sender as ListView;
         if (lv.SelectedItems.Count == 0)
         {
            e.Item.Selected = true;
         }
         mBusy = false;
      }


      protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
      {
         if (!e.IsSelected && !mBusy)
         {
            mBusy = true;
            BeginInvoke(new ListViewItemSelectionChangedEventHandler(FixupSelection), this, e);
         }
         base.OnItemSelectionChanged(e);
      }
      #endregion

      #region P/Invoke definitions
      [DllImport("user32.dll")]
      private static extern int SendMessage(IntPtr window, int message, int wParam, IntPtr lParam);
      #endregion
      #region Expand group definition
      //taken from MSDN
      /// <summary>
      /// The state of a group of items
      /// </summary>
      public enum GroupState : int
      {
         /// <summary>
         /// Normal
         /// </summary>
         EXPANDED = 0,
         /// <summary>
         /// Collapsed
         /// </summary>
         COLLAPSED = 1,
         /// <summary>
         /// Hidden
         /// </summary>
         HIDDEN = 2,
         /// <summary>
         /// Can be collapsed
         /// </summary>
         COLLAPSIBLE = 8
      }


      /// <summary>
      /// The structure for a group of list items in a list view control
      /// </summary>
      protected struct LVGROUP
      {
         /// <summary>
         /// Size of this structure, pass System.Runtime.InteropServices.Marshal.SizeOf(typeof(LVGROUP))!
         /// </summary>
         public int cbSize;
         /// <summary>
         /// Mask enables/disables certain values.
         /// </summary>
         public int mask;
         /// <summary>
         /// The name of the Group
         /// </summary>
         [MarshalAs(UnmanagedType.LPTStr)]
         public string pszHeader;
         /// <summary>
         /// Length of Header, if not specified, must be 0
         /// </summary>
         public int cchHeader;
         /// <summary>
         /// The footer of the group
         /// </summary>
         [MarshalAs(UnmanagedType.LPTStr)]
         public string pszFooter;
         /// <summary>
         /// Length of footer, if not specified, must be 0
         /// </summary>
         public int cchFooter;
         /// <summary>
         /// The unique internal ID for the group (-1 for .)
         /// </summary>
         public int iGroupId;
         /// <summary>
         /// Which states are valid. NOTE: x & LVGS_HIDDEN is wrong.
         /// x & 2 != 0 means its hidden
         /// </summary>
         public int stateMask;
         /// <summary>
         /// Is the group Collapsed, hidden or exapnded currently, same use as stateMask. NOTE: x & LVGS_HIDDEN is wrong.
         /// x & 2 != 0 means its hidden
         /// </summary>
         public int state;
         /// <summary>
         /// Alignment of group.
         /// </summary>
         public int uAlign;
      }
      #endregion

      #region Public Functions
      /// <summary>
      /// Set item as highlighted. We need this only because the Selected property doesn't "select" it per se, it just focuses it and crappy
      /// microsoft code throws away our perfectly valid "selected items"
      /// </summary>
      /// <param name="item">The item to highlight.</param>
      public void SetSelection(ListViewItem item)
      {
         if (item != null)
         {
            Items[item.Index].Selected = true;
            item.Focused = true;
            item.Selected = true;
         }
      }
      /// <summary>
      /// Is the item greyed out?
      /// </summary>
      /// <param name="item">The item to check.</param>
      /// <returns>True if item is in highlighted mode</returns>
      public bool IsHighlighted(ListViewItem item)
      {
         if (item.Selected && item.ImageIndex != -1)
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Returns the currently highlighted item or else
      /// null if none.
      /// </summary>
      /// <returns>Currently highlighted item</returns>
      public ListViewItem GetHighlightedItem()
      {
         if ( SelectedItems.Count > 0 )
         {
            return SelectedItems[0];
         }
         return null;
      }
      #endregion

      #region Draw Override
      /// <summary>
      /// Subclassed draw method for list items.
      /// </summary>
      /// <param name="e">event arguments</param>
      protected override void OnDrawItem(DrawListViewItemEventArgs e)
      {
         if (HideSelection)
         {
            e.DrawDefault = true;
            return;
         }

         if (CheckBoxes)
         {
            e.DrawDefault = true;
            return;
         }

         if (IsHighlighted(e.Item))
         {
            if (e.Item == null || e.Item.ImageList == null || e.Item.ImageList.Images == null)
            {
               return;
            }

            Image i = e.Item.ImageList.Images[e.Item.ImageIndex];
            Rectangle textbox = new Rectangle(e.Bounds.Left + i.Width + 1, 
               e.Bounds.Top, 
               e.Bounds.Width - i.Width,
               e.Bounds.Height);

            using (Brush b = new SolidBrush(SystemColors.Highlight))
            {
               e.Graphics.FillRectangle(b, e.Bounds);
            }

            e.Graphics.DrawImage(i, e.Bounds.Left, e.Bounds.Top + (e.Bounds.Height - i.Height) / 2);
         
            TextRenderer.DrawText(e.Graphics, 
               e.Item.Text, 
               e.Item.Font, 
               textbox, 
               SystemColors.HighlightText, 
               TextFormatFlags.VerticalCenter|TextFormatFlags.HorizontalCenter|
               TextFormatFlags.NoPrefix|TextFormatFlags.LeftAndRightPadding);
         }
         else
         {
            e.DrawDefault = true;
         }
      }
      #endregion

      #region Overrides
      // Mono begins a label edit on a press of any button on a selected item; on a right press with one open, it ends
      // that one by pumping messages in the middle of the press, whose button-up then clears the item Mono is still
      // handling (a NullReferenceException in ItemsMouseDown). As on Windows, only the left button edits a label.
      bool mLabelEditHeld;

      protected override void OnMouseDown(MouseEventArgs e)
      {
         if (LabelEdit && e.Button != MouseButtons.Left && Type.GetType("Mono.Runtime") != null)
         {
            LabelEdit = false;
            mLabelEditHeld = true;
         }
         base.OnMouseDown(e);
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         if (mLabelEditHeld)
         {
            LabelEdit = true;
            mLabelEditHeld = false;
         }
         base.OnMouseUp(e);
      }

      protected override void WndProc(ref System.Windows.Forms.Message m)
      {
         // No group stuff ExCEPT: Windows Vista only supports this.
         if (Environment.OSVersion.Version.Major < 6)
         {
            base.WndProc(ref m);
            return;
         }
         // Message 514 -> left button up. Vista olny lets you expand a group from keyboard, not mouse, so I'm forcing it.
         if (m.Msg == 514)
         {
            // Tell msft whatever default lib does it can't.
            base.DefWndProc(ref m);
         }
         // Message 4241 -> group being inserted, a chance to change more attributes of it.
         if (m.Msg == 4241)
         {
            LVGROUP lpmdi;
            // Load the structure from what the library is preparing for display
            lpmdi = (LVGROUP)Marshal.PtrToStructure(m.LParam, typeof(LVGROUP));
            // Tell it that we can be expanded/collapsed, but make sure to remove the flag telling it we cant be to begin with
            lpmdi.state = (int)GroupState.COLLAPSIBLE;
            lpmdi.mask = lpmdi.mask ^ 4;
            // Copy our edits back to managed.
            Marshal.WriteInt32(m.LParam, (int)Marshal.OffsetOf(typeof(LVGROUP), "state"), lpmdi.state);
            Marshal.WriteInt32(m.LParam, (int)Marshal.OffsetOf(typeof(LVGROUP), "mask"), lpmdi.mask);
         }
         //Everything else.
         base.WndProc(ref m);
      }
      #endregion
   }
}
