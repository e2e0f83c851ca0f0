using System;
using System.Linq;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Evmetix.Afd.Wrappers;
using static com.Quabenor.Desktop.Views.MainForm.StatusController;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Models;
using System.Threading;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Resources.Strings;


namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// PrintableNotepadPrint command is used to print theprintable paper products from Notepad menu.
    /// </summary>
    public class PrintableNotepadPrint : WindowsCommand
    {
        /// <summary>
        /// COMMAND NAME
        /// </summary>
        public const string CommandName = "PrintableNotepadPrint";
        private MainForm _mainForm;

        /// <summary>
        /// Constructor used for Print Notepad to Print Notepads
        /// </summary>
        /// <param name="controls"></param>
        public PrintableNotepadPrint(object[] controls, MainForm mainForm): base(CommandName, controls)
        {
            _mainForm = mainForm;
            CanExecute = false;
        }
        /// <summary>
        /// Execute for Print Notepad.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            PrintNotepad((PrintablePaperProductModel)((ToolStripMenuItem)param.Sender).Tag);
            return true;
        }

        public override bool CalculateCanExecute()
        {
            return true;
        }
        /// <summary>
        /// Function to launch the print notepad dialog and initiate printing.
        /// </summary>
        /// <param name="model"></param>
        private void PrintNotepad(PrintablePaperProductModel model)
        {
            DottedPrintDialog dlg = new DottedPrintDialog(model.Name, model.NumberOfPages);

            // Get System default printer
            if (!PopulatePrinters(dlg))
            {
                StandardDialog.Show(Strings.PRINT_NOTEPADS_PYOP_NOPRINTERS,
                                    MessageBoxButtons.OK, _mainForm,
                                    Strings.PRINT_NOTEPADS_PYOP_ERROR_TITLE);
                return;
            }

            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                string sourceAFDFilePath = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserPrintablePaperProductFiles), model.FileName);
                PrintNotepadInThread(model.Name, sourceAFDFilePath, dlg.SelectedPrinterIndex, dlg.startPage - 1, dlg.endPage - 1, "-p raw");
            }
        }
        /// <summary>
        /// Get list of all printers.
        /// </summary>
        /// <returns>true if the printer list could be created</returns>
        bool PopulatePrinters(DottedPrintDialog dlg)
        {
            AFDPrinterListPtr printerList = AFDPrinter .PrinterListCreate();
            if (printerList.typedPointer == IntPtr.Zero)
            {
                // Destry the printer list and set it list pointer to null
                AFDPrinter.PrinterListDestroy(ref printerList);
                return false;
            }
            int numberofPrinters = AFDPrinter.PrintGetNumberofPrinters(printerList);
            int defaultPrinter = AFDPrinter.PrintGetDefaultPrinter(printerList);
            for (int i = 0; i < numberofPrinters; i++)
            {
                string name = AFDPrinter.PrintGetNameReference(printerList, i);
                if (!string.IsNullOrEmpty(name))
                    dlg.AddPrinter(name);
            }
            dlg.SelectPrinter(defaultPrinter);
            AFDPrinter.PrinterListDestroy(ref printerList);
            return true;
        }

        /// <summary>
        /// Add metric for printing notepad.
        /// </summary>
        private void AddMetrics()
        {
            MetricsTable.IncrementMetric(MetricsTable.MetricNames.PrintDotted, 1);
        }

        /// <summary>
        /// Try, catch wrapper for PrintNotepad.
        /// </summary>
        /// <param name="notepadName">Name of notepad being printed</param>
        /// <param name="afdFilePath">the AFD file used to print notepad</param>
        /// <param name="endPage"></param>
        /// <param name="startPage"></param>
        /// <param name="selectedPrinterIndex"></param>
        private void PrintNotepadInThread(string notepadName, string afdFilePath, int selectedPrinterIndex, int startPage, int endPage, string cmdString)
        {
            try
            {
                AddMetrics();
            }
            catch (Exception ex)
            {
                Logger.LogCategory(string.Format("Error saving PYOP Metrics: {0}, skipping...", ex.Message), LoggerCategories.DATAMETRICS);
            }
            
            CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    try
                    {
                        CanExecute = false;
                        PrintNotepad(notepadName, afdFilePath, selectedPrinterIndex, startPage, endPage, cmdString);
                    }
                    finally
                    {
                        CanExecute = true;
                    }
                }
            ));
        }
        /// <summary>
        /// PrintNotepad starts printing the notepad.
        /// </summary>
        /// <param name="notepadName">Name of notepad being printed</param>
        /// <param name="afdFilePath">the AFD file used to print notepad</param>
        /// <param name="endPage"></param>
        /// <param name="startPage"></param>
        /// <param name="selectedPrinterIndex">printer index to print from</param>
        private void PrintNotepad(string notepadName, string afdFilePath, int selectedPrinterIndex, int startPage, int endPage, string cmdString)
        {
            int startTime = Environment.TickCount;
            StatusMessageService.AddMessage(CommandName, string.Format(Strings.STATUS_PYOP_PRINTING, notepadName), 50, 100);
            int status = -100;
            try
            {
                AFDLicensePtr licensePtr = (AFDLicensePtr)new IntPtr(0);
                if (File.Exists(afdFilePath))
                    status = AFDPrinter.PrintSpecified(afdFilePath, startPage, endPage, 0, 0, selectedPrinterIndex, cmdString, ref licensePtr, 0);
                else
                {
                    Logger.LogCategory("!!! AFD Printing failed, notepad '" + afdFilePath + "' cannot be found", LoggerCategories.PYON);
                    status = -1;
                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory("!!! AFD Printing failed, notepad '" + afdFilePath + "' threw exception when printing, ex:" + ex.Message, LoggerCategories.PYON);
            }
            finally
            {
                int ticks = Environment.TickCount - startTime;
                if (ticks < 1000)
                {
                    Thread.Sleep(1000 - ticks);
                }
                if (status != 0)
                {
                    StatusMessageService.AddMessage(CommandName, string.Format(Strings.STATUS_PYOP_PRINTING_FAILED, notepadName), 100, 100);
                    Logger.LogCategory("!!! AFD Printing failed, notepad '" + afdFilePath + "' , return code:" + status, LoggerCategories.PYON);
                    Thread.Sleep(1000);
                }
                else
                {
                    StatusMessageService.AddMessage(CommandName, string.Format(Strings.STATUS_PYOP_PRINTING_SUCCESS, notepadName), 100, 100);
                    Thread.Sleep(1000);
                }
                StatusMessageService.ClearMessage(CommandName);
            }
        }
    }

    /// <summary>
    /// DebugPauseDatabase command toggles the pausing of the database.
    /// </summary>
    public class DebugPauseDatabase : WindowsCommand
    {
        /// <summary>
        /// CommandName
        /// </summary>
        public const string CommandName = "PauseDatabase";

        /// <summary>
        /// Constructor used for Pause Database
        /// </summary>
        /// <param name="controls"></param>
        public DebugPauseDatabase(object[] controls)
            : base(CommandName, controls)
        {
        }

        /// <summary>
        /// Execute for Pause Database.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // toggle the pausing of the database.  Ping pong back and forth.  Helps verify issues with updatetimer.
            Database.DatabaseManager.GetInstance().DatabasePaused = !Database.DatabaseManager.GetInstance().DatabasePaused;
            return null;
        }

        /// <summary>
        /// The command can always be executed.
        /// </summary>
        /// <returns></returns>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
