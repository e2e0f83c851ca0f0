using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace Desktop.Tests
{
    // The desktop's data root in a temp folder, with the server stand-in (stubs/GalvoNiaServer); the desktop talks
    // to it over HTTPS, trusting exactly the stand-in's self-signed certificate.
    public abstract class ServerTests : IDisposable
    {
        protected readonly string _dir = Path.Combine(Path.GetTempPath(), "desk" + Guid.NewGuid().ToString("N"));
        protected readonly GalvoNiaServer.Server _server;

        protected ServerTests()
        {
            Paths.MyQuabenorFolder = _dir;
            _server = new GalvoNiaServer.Server(0, Path.Combine(_dir, "server"), Path.Combine(_dir, "updates"));
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == _server.Certificate.GetCertHashString();
        }

        public virtual void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
            _server.Dispose();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        internal static IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        protected static T Find<T>(Control c, string name) where T : Control
        {
            return (T)All(c).First(x => x.Name == name);
        }

        // Types the text into the dialog's first text box and clicks its OK button, as a user does.
        internal static void TypeAndClickOK(Form dialog, string text)
        {
            All(dialog).OfType<TextBox>().First().Text = text;
            ((IButtonControl)All(dialog).First(c => c.Name == "btnOK")).PerformClick();
        }

        // Answers the modal dialogs that open while running, one answer a dialog, in order; returns the dialogs' types.
        protected static List<Type> Answering(Action run, params Action<Form>[] answers)
        {
            var shown = new List<Type>();
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                    if (dialog == null || shown.Count >= answers.Length)
                        return;
                    handled.Add(dialog);
                    shown.Add(dialog.GetType());
                    Action<Form> answer = answers[shown.Count - 1];
                    dialog.BeginInvoke(new MethodInvoker(() => answer(dialog)));
                };
                timer.Start();
                run();
                Pump(() => shown.Count >= answers.Length); // dialogs that worker threads open on the main window
            }
            return shown;
        }

        protected static Action<Form> Press(DialogResult result)
        {
            return f => f.DialogResult = result;
        }

        protected static void Pump(Func<bool> until)
        {
            for (int i = 0; i < 100 && !until(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
