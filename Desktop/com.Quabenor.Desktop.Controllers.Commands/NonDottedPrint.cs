/*
 * Prints the notebook pages selected in the notebook form without the dot pattern. DoExecute takes
 * the selection, and PrintPages attaches the page handler and shows the print dialog. Only after
 * OK does it record a metric and start printing. The page list is shared state: the dialog reads
 * it to name the notebook and the page ranges, and Doc_PrintPage then consumes it one page per
 * callback, so the dialog must run before printing starts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Services;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class NonDottedPrint : WindowsCommand
    {
        // Commands
        public const string CommandName = "NonDottedPrint";

        // Member Variables
        private Views.NotebookAndPageForm _notebookForm;
        /// <summary>
        /// Pages still to be printed. It is refilled on each execute and shrinks from the front as
        /// Doc_PrintPage renders each page, so it acts as the print cursor.
        /// </summary>
        private List<PageModel> _pageModelsToPrint;
        /// <summary>
        /// Starts true and is replaced by the dialog's choice only when the user presses OK. A
        /// cancelled run leaves the value from the previous run in place.
        /// </summary>
        private bool _printBackground = true;

        // Construction
        public NonDottedPrint(object[] controls, Views.NotebookAndPageForm nbForm) : base(CommandName, controls)
        {
            _notebookForm = nbForm;
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            _pageModelsToPrint = _notebookForm.GetSelectedPages();

            // An empty selection returns before any dialog, which keeps the [0] index in
            // GetPrinterSettings and Doc_PrintPage in range.
            if (_pageModelsToPrint.Count < 1)
            {
                return true;
            }

            PrintPages();

            return true;
        }
        public override bool CalculateCanExecute()
        {
            return true;
        }

        private void PrintPages()
        {
            PrintDocument doc = new PrintDocument();
            // The handler is attached before Print, because PrintDocument raises PrintPage once
            // per page until the handler clears HasMorePages.
            doc.PrintPage += Doc_PrintPage;
            if (GetPrinterSettings(doc))
            {
                try
                {
                    // The metric is counted only after the dialog returns OK and before printing.
                    // A failure here is logged and printing goes ahead anyway.
                    AddMetrics();
                }
                catch (Exception e)
                {
                    Logger.LogCategory("Error saving Print (Non Dotted) Metrics: " + e.Message + ", skipping...", LoggerCategories.DATAMETRICS);
                }
                doc.Print();
            }
        }
        private void AddMetrics()
        {
            MetricsTable.IncrementMetric(MetricsTable.MetricNames.PrintNonDotted, 1);
        }
        private bool GetPrinterSettings(PrintDocument doc)
        {
            NonDottedPrintDialog dialog = new NonDottedPrintDialog();

            // The notebook name comes only from the first selected page's notebook. Reading
            // NotebookID.Value requires that ID to have a value, and a missing notebook row just
            // leaves the dialog's name unset.
            NotebookModel notebookModel = NotebookTable.CreateInstance().GetRow(_pageModelsToPrint[0].NotebookID.Value);

            if (notebookModel != null) dialog.NotebookName = notebookModel.Name;
            dialog.Pages = GetPageNumbersString();
            dialog.PrinterSettings = doc.PrinterSettings;

            // On cancel this returns false, so PrintPages neither records the metric nor prints.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                doc.PrinterSettings = dialog.PrinterSettings;
                _printBackground = dialog.WithBackground;
                return true;
            }
            return false;
        }
        private void Doc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Each callback renders whatever page is at the front of the list, since the previous
            // callback removed the one before it.
            PageModel page = _pageModelsToPrint[0];
#pragma warning disable 168
            System.Drawing.SizeF targetSize = page.PageSize;
#pragma warning restore 168
            // For 90 or 270 degree rotations, width and height are swapped so the fit uses the
            // rotated shape; a 210 by 297 page is fitted as 297 by 210.
            if (page.Rotation == 90 || page.Rotation == 270)
            {
                targetSize = new SizeF(page.PageSize.Height, page.PageSize.Width);
            }
            // The size GetMaxTargetSize returns for this page and the margin area is anchored at
            // the top-left corner of the margins.
            SizeF scaledSize = Services.PageRenderingService.GetMaxTargetSize(targetSize, e.MarginBounds.Size);
            Rectangle targetRect = new Rectangle(e.MarginBounds.Location, scaledSize.ToSize());

            PageRenderingService.RenderPage(page, e.Graphics, _printBackground, targetRect);

            // Removing the page after rendering drives the loop: three selected pages give three
            // callbacks, with HasMorePages true, true, then false.
            _pageModelsToPrint.RemoveAt(0);
            if (_pageModelsToPrint.Count > 0)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        /// <summary>
        /// Builds the page list shown in the print dialog from the pages in selection order.
        /// </summary>
        private string GetPageNumbersString()
        {
            // Group consecutive page numbers into runs
            // e.g. pageModelsToPrint.PageNumber == 1,2,3,9,10,11,12  gives  1-3,9-12
            List<List<int>> pageSets = new List<List<int>>();
            // Starting at -99 makes the first page always open a new run, for any page number
            // above -98.
            int lastNumber = -99;

            foreach(PageModel page in _pageModelsToPrint)
            {
                // Only a jump of more than one opens a new run. A repeated or lower number joins
                // the current run, so 5 followed by 3 stays in one run.
                if (page.PageNumber > lastNumber + 1)
                {
                    pageSets.Add(new List<int>());
                    pageSets[pageSets.Count-1].Add(page.PageNumber);
                }
                else
                {
                    pageSets[pageSets.Count - 1].Add(page.PageNumber);
                }

                lastNumber = page.PageNumber;
            }

            string pageNumbers = string.Empty;

            foreach (List<int> numberList in pageSets)
            {
                if (!String.IsNullOrEmpty(pageNumbers))
                {
                    pageNumbers += ",";
                }

                // Runs of one print alone, and runs of two print as a pair rather than a range.
                // Pages 4,5,8 therefore give "4,5,8", while 1,2,3 gives "1-3".
                if (numberList.Count == 1)
                {
                    pageNumbers += numberList[0].ToString();
                } 
                else if (numberList.Count == 2)
                {
                    pageNumbers += numberList[0].ToString() + "," + numberList[1].ToString();  
                }
                else
                {
                    pageNumbers += numberList[0].ToString() + "-" + numberList[numberList.Count-1].ToString(); 
                }
            }
            return pageNumbers;
        }
    }
}
