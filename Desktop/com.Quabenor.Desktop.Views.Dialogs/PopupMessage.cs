using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public class PopupMessage
    {
        Thread thread;                  // A thread to run the message form on
        Form form;                      // The Message form's instance, which belongs to the thread
        Form parentForm;                // The form it was popped up from
        string strMessage;              // The message text
        int startX, startY;             // The starting coordinates to draw the message
        bool threadStarted;             // A flag to tell when the thread is ready to start the form

        public PopupMessage(Form parent)                    // Constructor
        {
            Initialize(parent, "");
        }

        public PopupMessage(Form parent, string str)        // Constructor
        {
            Initialize(parent, str);
        }

        private void Initialize(Form parent, string str)
        {
            parentForm = parent;
            strMessage = str;
        }

        private void PopupMessage_Paint(object sender,      // Our popup's paint function
                                        PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;

            // Draw the text string in the middle of the form:
            g.DrawString(strMessage, form.Font,
                SystemBrushes.ActiveCaptionText,
                startX, startY);
        }

        public void ThreadProc()                          // The thread procedure called by Show
        {
            form = new Form();                            // Create the Message Form

            // Setup the Form look:
            form.ControlBox = false;
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.BackColor = SystemColors.ActiveCaption;

            // Get the size of the form from the message strings,
            // and resize the form accordingly:
            System.Drawing.Graphics g = form.CreateGraphics();
            Size size = g.MeasureString(strMessage, form.Font).ToSize();
            form.Width = size.Width;
            size = g.MeasureString("X", form.Font).ToSize();
            form.Height = size.Height * 2;
            form.Width += size.Width * 2;
            startX = size.Width;             // We start painting at one character in
            startY = size.Height / 2;
            g.Dispose();

            // Load the form in the middle of the parent's form location, and
            // show it modally:
            Point loc = parentForm.Location;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(loc.X + (parentForm.Width / 2 - form.Width / 2),
                                      loc.Y + (parentForm.Height / 2 - form.Height / 2));
            form.Paint += new PaintEventHandler(PopupMessage_Paint);
            threadStarted = true;
            form.ShowDialog();
        }

        public void Show()                                // Creates the thread for Message form
        {
            if (thread == null)
            {
                thread = new Thread(new ThreadStart(ThreadProc));
                thread.Start();
            }
        }

        public void Close()                               // Closes the Message form
        {
            // Wait until the called thread
            // is started, then call its
            // Invoke method on its instance
            // of the Message form, to close it:

            while (!threadStarted)
                ;
            MethodInvoker del = delegate { form.Close(); };
            form.Invoke(del);
        }
    }
}
