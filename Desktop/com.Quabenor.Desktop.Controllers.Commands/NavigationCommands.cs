/*
 * Shows the online portal inside the download manager form. DoExecute first re-runs itself on the
 * main form's UI thread. When the sender is a string, that string is shown at once as the portal
 * URL. Otherwise a user login runs on a pool thread, and a static lock lets only one login proceed
 * at a time. A successful login posts its URL back to the UI thread, where the result is logged,
 * counted in the metric and shown.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Views;

using PenModel = com.Quabenor.Desktop.Database.Models.PenModel;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Open Quabenor Online Portal
    /// </summary>
    public class ShowQuabenorOnline : GenericViewCommand<DownloadManagerForm>
    {
        public const String CommandName = "ShowQuabenorOnline";

        public ShowQuabenorOnline(object[] controls)
            : base(controls, CommandName, MetricsTable.MetricNames.ViewOnlinePage)
        {

        }
        // keeps only one login running at a time
        private static readonly object _lock = new object();
        /// <summary>
        /// Always returns null, on every path, including the one where it re-invokes itself on the
        /// UI thread.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // execute on the main thread
            if (MainForm.Instance.InvokeRequired)
            {
                // Invoke blocks until the nested call on the UI thread finishes, and that call
                // does the actual work.
                MainForm.Instance.Invoke((MethodInvoker)(() => DoExecute(param)));
                return null;
            }

            // A missing argument or sender makes the command do nothing.
            if (param == null || param.Sender == null)
            {
                return null;
            }

            if (param.Sender is string)
            {
                String url = (String)param.Sender;
                try
                {
                    DownloadManagerForm downloadManager =
                    (DownloadManagerForm)MainForm._viewController.SetView(typeof(DownloadManagerForm));
                    // Any failure to switch or load the view is swallowed, so nothing is logged or
                    // counted.
                    downloadManager.ChangeToQuabenorOnlineView(url);
                }
                catch
                {
                }
			}
			else
			{
				// The view is switched before the login starts, so the form is already showing
				// while the login runs in the background.
				DownloadManagerForm downloadManager =
					(DownloadManagerForm)MainForm._viewController.SetView(typeof(DownloadManagerForm));
				CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback
																	  ((e) =>
																	  {
																		  // TryEnter waits for nothing: if another login holds
																		  // the lock, this request is dropped, not queued.
																		  if (Monitor.TryEnter(_lock))
																		  {
																			  try
																			  {
																				  try
																				  {
																					  string url;
																					  if (UserLoginService.UserLogin(false, out url))
																					  {
																						  // BeginInvoke returns without waiting, so the lock
																						  // may be released before the view actually changes.
																						  MainForm.Instance.BeginInvoke(
																							  (MethodInvoker)(() =>
																							  {
																								  try
																								  {
																									  Logger.LogCategory("URL returned from UserLogin: " + url, CommandName);
																									  // The metric is incremented here only after a
																									  // successful login.
																									  MetricsTable.IncrementMetric(MetricsTable.MetricNames.ViewOnlinePage, 1);
																									  downloadManager.
																										  ChangeToQuabenorOnlineView(url);
																								  }
																								  catch
																								  {
																								  }
																							  }));
																					  }
																				  }
																				  catch
																				  {
																				  }
																			  }
																			  finally
																			  {
																				  // Released in finally so a failed or throwing login
																				  // cannot block later requests.
																				  Monitor.Exit(_lock);
																			  }
																		  }
																	  }));
			}



            return null;
        }
    }
}
