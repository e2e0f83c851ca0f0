using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public class PopupMessageDialog
    {
        #region Fields
        Thread _thread;                  // A thread to run the message form on
        MessageDialog _dlg;              // The Message form's instance, which belongs to the thread
        Form _parentForm;                // The starting form it was opened from
        bool _threadStarted;             // A flag to tell when the thread is ready to start the form
        #endregion Fields

        #region Properties
        /// <summary>
        /// The message to display
        /// </summary>
        private string Message { get; set; }

        /// <summary>
        /// The message title
        /// </summary>
        private string Title { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The form that called this class</param>
        /// <param name="message">A string message to show the user</param>
        /// <param name="title">Sets the message title</param>
        public PopupMessageDialog(Form parent, string message, string title)
        {
            _parentForm = parent;
            Message = message;
            Title = title;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// The thread procedure called by Show
        /// </summary>
        public void ThreadProc()
        {
            _dlg = new MessageDialog();

            _dlg.Message = Message;
            _dlg.Title = Title;
            
            // Load window in the center of the parent form
            Point loc = _parentForm.Location;
            _dlg.StartPosition = FormStartPosition.Manual;
            _dlg.Location = new Point(loc.X + (_parentForm.Width / 2 - _dlg.Width / 2), loc.Y + (_parentForm.Height / 2 - _dlg.Height / 2));

            _dlg.Shown += delegate { _threadStarted = true; };
            _dlg.ShowDialog();
        }
        #endregion Methods

        #region Public Methods
        /// <summary>
        /// Creates the thread for the new message dialog window
        /// </summary>
        public void Show()
        {
            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(ThreadProc));
                _thread.Start();
            }
        }

        /// <summary>
        /// Closes the pop-up message dialog
        /// </summary>
        public void Close()
        {
            //wait until the thread is started
            //otherwise the dialog has not yet been created on its own thread
            while (!_threadStarted);

            //close the pop-up message dialog on its own thread
            MethodInvoker del = delegate { _dlg.Close(); };
            _dlg.Invoke(del);
        }
        #endregion public Methods
    }
}
