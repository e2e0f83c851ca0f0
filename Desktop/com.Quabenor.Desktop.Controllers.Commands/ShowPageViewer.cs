#region Namespaces

using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Commands;
using System.Windows.Forms;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;

#endregion

namespace com.Quabenor.Desktop.Controllers.Commands
{
	/// <summary>
	/// ShowPageViewer
	/// 
	/// Show the page viewer form.  The command is not meant to execute with a specific form
	/// instance as a parameter, rather the form will get created when the user requests to 
	/// see a page viewer.
	/// </summary>
	public class ShowPageViewer : GenericViewCommand<NotebookAndPageForm>
	{
		public const string CommandName = "ShowPageViewer";
	    public ShowPageViewer(object[] controls)
			: base(controls, CommandName, MetricsTable.MetricNames.ViewNotebookPage)
	    {
	        
	    }

	}	

}
