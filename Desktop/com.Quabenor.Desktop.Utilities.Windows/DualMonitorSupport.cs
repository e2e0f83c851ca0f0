/*
 * Keeps a form reachable by moving it back to a screen's or rectangle's edge on any axis where it
 * lies entirely outside that area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Utilities.Windows
{
    public static class DualMonitorSupport
    {
        public static void MoveFormToScreen(Form formToCheck, Screen screenToViewFormOn)
        {
            MoveFormToBoundry(formToCheck, screenToViewFormOn.Bounds);
        }

        public static void MoveFormToVisibleScreen(Form formToCheck)
        {
            // Screen.FromHandle picks the screen holding the largest part of the window, or the
            // nearest one; reading Handle creates the window handle if it does not exist yet.
            MoveFormToScreen(formToCheck, Screen.FromHandle(formToCheck.Handle));
        }

        public static void MoveFormToBoundry(Form formToCheck, Rectangle BoundsToUse)
        {
            if (formToCheck == null)
            {
                throw new ArgumentNullException(@"formToCheck");
            }

            // An axis is reset only when the form lies wholly outside the bounds on that axis.
            // With bounds spanning x 0 to 1920, a form spanning -2000 to -1200 moves to Left 0,
            // while a form that partly overlaps stays where it is.
            if ((formToCheck.Right < BoundsToUse.Left) || (formToCheck.Left > BoundsToUse.Right))
            {
                formToCheck.Left = BoundsToUse.Left;
            }

            if ((formToCheck.Bottom < BoundsToUse.Top) || (formToCheck.Top > BoundsToUse.Bottom))
            {
                formToCheck.Top = BoundsToUse.Top;
            }
        }
    }
}
