/*
 * Base Windows Forms view with empty virtual Initialize and Uninitialize hooks for subclasses to
 * override, and menu strip and main form references only subclasses can assign.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views
{
	public class BaseViewForm : Form
	{
		public BaseViewForm()
		{
		}

		public virtual void Initialize()
		{
		}

		public virtual void Uninitialize()
		{
		}

		public  MenuStrip MainMenuStrip
		{
			get;
			protected set;
		}
		public  MainForm Main_Form
		{
			get;
			protected set;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseViewForm));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "BaseViewForm";
			this.ResumeLayout(false);
		}
	}
}
