using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Debug window: the files of the user's database folder with their sizes.
    /// </summary>
    public class ShowDatabasesForm : Form
    {
        public ShowDatabasesForm()
        {
            Text = "Databases";
            Size = new Size(500, 400);
            ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details };
            list.Columns.Add("File", 340);
            list.Columns.Add("Bytes", 120);
            DirectoryInfo folder = new DirectoryInfo(Paths.GetFolder(Paths.SpecialFolder.UserDatabase));
            if (folder.Exists)
            {
                foreach (FileInfo file in folder.GetFiles("*", SearchOption.AllDirectories))
                {
                    list.Items.Add(new ListViewItem(new[] { file.FullName.Substring(folder.FullName.Length), file.Length.ToString() }));
                }
            }
            Controls.Add(list);
        }
    }
}
