/*
 * Shows the splash image in a topmost window that stays out of the taskbar, and hides it again
 * later.
 */
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Art;
using com.Quabenor.Common.Controls;

namespace com.Quabenor.Desktop.Views
{
    public static class SplashScreen
    {
        #region Constants

        const int SplashTime = 2000;

        #endregion //Constants

        #region Fields

        static TransparentForm _splashWindow;
        private static System.Threading.Timer _timer;

        #endregion //Fields

        #region Public Methods

        public static void HideSplashScreen()
        {
            _splashWindow.Hide();
        }

        /// <summary>
        /// Each call creates a new window and replaces _splashWindow, so HideSplashScreen hides
        /// only the latest one and must not run before this method.
        /// </summary>
        public static void ShowSplashScreen()
        {
            _splashWindow = new TransparentForm { TopMost = true };
            _splashWindow.ShowInTaskbar = false;
            _splashWindow.Show();
            _splashWindow.SetAlphaBackground(Art.splash_screen_v1k, 255); //set the layered background for the window
        }
        #endregion //Public Methods
    }
}
