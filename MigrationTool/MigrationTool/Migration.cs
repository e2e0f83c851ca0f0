/*
 * Runs the data migration behind a status dialog. The constructor shows the status panel and
 * queues the work on a pool thread. That thread migrates pens, then notebooks, sessions and paper
 * replay unless the MigrationDefinitions flags switch them off, giving each stage the migrated pen
 * ids. It then writes a lock file, deletes the source folders, moves old logs, may launch the
 * desktop executable and closes the form. Worker-side UI updates are marshalled through Invoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Utilities.Threads;

namespace MigrationTool
{
	public partial class Migration : BaseDialog
	{
		/// <summary>
		/// The values are powers of two so they combine with |; for example, Next | Previous is
		/// 0x03.
		/// </summary>
		[FlagsAttribute()]
		public enum MigrationWizardButtons
		{
			None = 0x00,
			Next = 0x01,
			Previous = 0x02,
			Finish = 0x04,
			Cancel = 0x8,
		}

		/// <summary>
		/// Deletes the folder recursively. Any failure, including a missing folder, is logged and
		/// swallowed, so cleanup goes on with the next folder.
		/// </summary>
		private void RemoveFolder(string folder)
		{
			Logger.LogCategory("Removing source folder '" + Path.GetFileName(folder) + "'.", "CLEANUP");
			try
			{
				Directory.Delete(folder, true);
				Logger.LogCategory("Folder '" + Path.GetFileName(folder) + "' removed.", "CLEANUP");
			}
			catch (Exception ex)
			{
				Logger.LogCategory("unable to remove source folder '" + folder + "':" + ex.Message + ", leaving", "CLEANUP");
			}
		}

		/// <summary>
		/// Moves each file in dataRoot\Log into the destination Log folder with a 1_7_ prefix, so
		/// app.log becomes 1_7_app.log.
		/// </summary>
		private void MoveLogs(string dataRoot)
		{
			Logger.LogCategory("Moving old Log data", "LOG");

			string sourceLogFolder = Path.Combine(dataRoot, "Log");
			string destLogFolder = Path.Combine(MigrationDefinitions.DestinationLocation, "Log");

			if (Directory.Exists(sourceLogFolder))
			{
				// File.Move does not create folders, so the target folder must exist first.
				if (!Directory.Exists(destLogFolder))
				{
					Directory.CreateDirectory(destLogFolder);
				}

				string[] oldLogs = Directory.GetFiles(sourceLogFolder);
				if (oldLogs.Length > 0)
				{
					string oldlogfilefilename;
					string newlogfilefilename;

					foreach (string logFile in oldLogs)
					{
						oldlogfilefilename = Path.GetFileName(logFile);
						newlogfilefilename = "1_7_" + oldlogfilefilename;
						newlogfilefilename = Path.Combine(destLogFolder, newlogfilefilename);
						Logger.LogCategory("Moving '" + logFile + "' to '" + newlogfilefilename + "'.", "LOG");
						File.Move(logFile, newlogfilefilename);
					}
				}
			}
		}

		/// <summary>
		/// Uses seven steps on a 0–7 bar, one per folder. dataRoot is the parent of the library
		/// folder, so with --Source C:\Old the Cache, Skins, Updates and Log folders are looked for
		/// under C:\Old.
		/// </summary>
		private void DoCleanup()
		{
			UpdateProgressBar(0, 7, 0);
			UpdateStatusMessage(Properties.Resources.MIGRATIONSTAGE_CLEANUP);
			Logger.LogCategory("Beginning data cleanup...", "CLEANUP");

			//then top level library..
			string dataRoot = Path.GetDirectoryName(MigrationDefinitions.SourceLibraryLocation);
			string folderToRemove = MigrationDefinitions.SourceLibraryLocation;
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 1);

			//remove database..
			folderToRemove = MigrationDefinitions.SourceDatabaseLocation;
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 2);

			//remove Cache.
			folderToRemove = Path.Combine(dataRoot, "Cache");
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 3);

			//remove Skins..
			folderToRemove = Path.Combine(dataRoot, "Skins");
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 4);

			//remove Updates..
			folderToRemove = Path.Combine(dataRoot, "Updates");
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 5);

			//move Logs.
			MoveLogs(dataRoot);
			UpdateProgressBar(val: 6);

			//remove Logs..
			folderToRemove = Path.Combine(dataRoot, "Log");
			RemoveFolder(folderToRemove);
			UpdateProgressBar(val: 7);
		}
		internal void UpdateStatusMessage(string newMessage)
		{
			// When called from the worker, the method re-runs itself on the label's UI thread and
			// this call returns.
			if (this.lblStatusTitle.InvokeRequired)
			{
				this.lblStatusTitle.Invoke(new MethodInvoker(() =>
				{
					this.UpdateStatusMessage(newMessage);
					return;
				}));
				return;
			}
			this.lblStatusTitle.Text = newMessage;
		}

		/// <summary>
		/// Arguments are optional so callers can change only the value. The range is set before the
		/// value because ProgressBar rejects an out-of-range value: DoCleanup's (0, 7, 0) sets the
		/// range, then val: 1 moves within it.
		/// </summary>
		internal void UpdateProgressBar(int? minimum = null, int? maximum = null, int? val = null)
		{
			if (this.pbStatus.InvokeRequired)
			{
				this.pbStatus.Invoke(new MethodInvoker(() =>
				{
					this.UpdateProgressBar(minimum, maximum, val);
					return;
				}));
				return;
			}

			if (minimum.HasValue)
				pbStatus.Minimum = minimum.Value;
			if (maximum.HasValue)
				pbStatus.Maximum = maximum.Value;
			if (val.HasValue)
				pbStatus.Value = val.Value;
			// Lets pending paint messages run so the bar redraws.
			Application.DoEvents();
		}

		/// <summary>
		/// Creates Migration_1.7.Lock in the destination Log folder if it is absent. Any failure is
		/// only logged, so migration continues.
		/// </summary>
		public static void CreateLockFile()
		{
			try
			{
				string lockFile = Path.Combine(MigrationDefinitions.DestinationLocation, "Log");
				lockFile = Path.Combine(lockFile, "Migration_1.7.Lock");
				if (!File.Exists(lockFile))
					File.Create(lockFile);
			}
			catch (Exception)
			{
				Logger.LogCategory("Unable to create lock file for LD, Migration will try again next time it is run", "MIGRATION");
			}
		}
		private void runLD()
		{
			if (MigrationDefinitions.Desktop)
			{
				string path = Assembly.GetExecutingAssembly().CodeBase;
				path = path.Replace("file:///", string.Empty);
				path = Path.GetDirectoryName(path);

				if (File.Exists(Path.Combine(path, "Quabenor Desktop.exe")))
				{
					Logger.LogCategory("Launching desktop from '" + Path.Combine(path, "Quabenor Desktop.exe") + "'.", "MIGRATION");
					try
					{
						System.Diagnostics.Process.Start(Path.Combine(path, "Quabenor Desktop.exe"));
					}
					catch (Exception ex)
					{
						Logger.LogCategory("Unable to run desktop ex:" + ex.Message, "MIGRATION");
					}
				}
				else
					Logger.LogCategory("Cannot find desktop at '" + Path.Combine(path, "Quabenor Desktop.exe") + "' not running.", "MIGRATION");
			}

			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() =>
				  {
					  this.Close();
					  return;
				  }));
			}
			else
				this.Close();
		}

		private void SetupMigrationStatusPanel()
		{
			// Called from the constructor, so migration starts as soon as the form is created.
			this.ChangeMigrationPanel(this.pnlStatus, MigrationWizardButtons.None, MigrationWizardButtons.Finish);
			this.DoMigration();
		}

		public Migration()
		{
			InitializeComponent();

			//setup path params..
			MigrationDefinitions.SelectedDatabaseLocation = MigrationDefinitions.SourceDatabaseLocation;
			MigrationDefinitions.SelectedLibraryLocation = MigrationDefinitions.SourceLibraryLocation;

			SetupMigrationStatusPanel();
		}

		private void DoMigration()
		{
			// The work is queued at AboveNormal priority so the constructor returns without
			// waiting.
			CurrentCultureThreadPool.CultureQueueUserWorkItem((object callBackArgs) =>
			{
				this.DoMigrationWork();
			}, System.Threading.ThreadPriority.AboveNormal);
		}

		private void DoMigrationWork()
		{
			// completed turns true only after cleanup and runLD. An exception in any stage skips
			// the later stages, the lock file and cleanup, so source folders are deleted only
			// after every stage has run.
			bool completed = false;
			try
			{
				bool newLDHasPens;

				List<MigrationStages.MigratePens.PenMigrationData> pens = MigrationStages.MigratePens.GetPenList(out newLDHasPens);

				MigrationStages.MigratePens migratePens = new MigrationStages.MigratePens(this);
				List<long> migratedPens;

				// Each later stage receives the migratedPens list filled here.
				migratePens.DoPenMigration(out migratedPens, pens);

				Logger.LogCategory(" ", "--------------------");
				if (!MigrationDefinitions.IgnoreNotebooks)
				{
					MigrationStages.MigrateNotebooks migrateNotebooks = new MigrationStages.MigrateNotebooks(this);
					migrateNotebooks.DoNotebookMigration(migratedPens);
				}
				else
				{
					Logger.LogCategory("!! User has opted. to ignore Notebook Migration, skipping", "USER");
				}

				Logger.LogCategory(" ", "--------------------");
				if (!MigrationDefinitions.IgnoreSessions)
				{
					MigrationStages.MigrateSessions migrateSessions = new MigrationStages.MigrateSessions(this);
					migrateSessions.DoSessionMigration(migratedPens);
				}
				else
				{
					Logger.LogCategory("!! User has opted. to ignore Session Migration, skipping", "USER");
				}

				Logger.LogCategory(" ", "--------------------");
				if (!MigrationDefinitions.IgnorePaperReplay)
				{
					MigratePaperReplay migratePaperReplay = new MigratePaperReplay(this);
					migratePaperReplay.DoPaperReplayMigration(migratedPens);
				}
				else
				{
					Logger.LogCategory("!! User has opted. to ignore Paper Replay Migration, skipping", "USER");
				}

				Logger.LogCategory(" ", "--------------------");
				CreateLockFile();
				this.DoCleanup();
				this.runLD();
				completed = true;
			}
			catch (Exception ex)
			{
				Logger.LogCategory("Migration did not complete: " + ex.ToString(), "MIGRATION");
			}
			finally
			{
				// Runs on both success and failure. The completion message appears only when
				// completed is true, and the cursor is reset either way.
				if (this.IsDisposed)
				{
					// runLD closed the window: nothing left to show (Mono's InvokeRequired stays true after the close)
				}
				else if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						if (completed)
						{
							UpdateProgressBar(0, 1, 1);
							UpdateStatusMessage(Properties.Resources.Migration_Complete);
						}
						this.Cursor = Cursors.Default;
						return;
					}));
				}
				else
				{
					if (completed)
					{
						UpdateProgressBar(0, 1, 1);
						UpdateStatusMessage(Properties.Resources.Migration_Complete);
					}
					this.Cursor = Cursors.Default;
				}
			}
		}

		private void ChangeMigrationPanel(Panel visiblePanel, MigrationWizardButtons buttonsEnabled, MigrationWizardButtons buttonsVisible)
		{
			// Only pnlStatus is toggled; it is visible exactly when it is the panel passed in.
			this.pnlStatus.Visible = (visiblePanel == this.pnlStatus);
		}

		private void Migration_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

	}
}
