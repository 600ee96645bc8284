/*
 * Backs a report viewer. One constructor renders a Razor template with weighing options into
 * HtmlToDisplay, and another sets a placeholder page and an ActData object. Commands print a
 * FlowDocument through XamlTemplatePrinter, open a print preview of the HTML in a Windows Forms
 * browser, or build an XPS document from a FlowDocument passed in by the view.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CommonServiceLocator;
using Microsoft.Win32;
using RazorEngine;
using Scales.Models;
using Scales.Printer;
using Scales.Wpf;
using PrintDialog = System.Windows.Controls.PrintDialog;
using WebBrowser = System.Windows.Controls.WebBrowser;

namespace Scales.ViewModel
{
    public class ReportViewerViewModel : DataBaseViewModel
    {
        private ICommand _print;
        private ICommand _printWeb;
        private ICommand _save;

        public string HtmlToDisplay { get; set; }

        public ReportViewerViewModel()
        {            
        }

        /// <summary>
        /// Any failure in reading or rendering shows the exception message as the page instead of
        /// propagating, so the viewer still gets HTML.
        /// </summary>
        public ReportViewerViewModel(string templatePath, WeighingOptions options)
        {
            try
            {
                var templateText = File.ReadAllText(templatePath);
                var reportHtml = Razor.Parse(templateText, options);
                // Adds a print-only style with zero page margins by replacing each exact "<html>"
                // tag. A tag with attributes, such as <html lang="ru">, does not match, and no
                // style is added.
                HtmlToDisplay = reportHtml.Replace("<html>", "<html> <style type=\"text/css\" media=\"print\" > @page { size: auto; margin: 0; } </style> ");
            }
            catch (Exception e)
            {
                HtmlToDisplay = string.Format("<html>{0}</html>", e.Message);
            }
        }

        public ReportViewerViewModel(ActData data)
        {
            HtmlToDisplay = "<html>hello</html>";
            Act = data;
        }

        public ICommand PrintCommand
        {
            get { return _print ?? (_print = new ExceptionHandlingRelayCommand<FlowDocument>(Print)); }
        }

        public ICommand PrintWebCommand
        {
            get { return _printWeb ?? (_printWeb = new ExceptionHandlingRelayCommand<WebBrowser>(PrintWeb)); }
        }

        public ICommand SaveCommand
        {
            get { return _save ?? (_save = new ExceptionHandlingRelayCommand<FlowDocument>(SaveDocumentToXps)); }
        }

        public ActData Act { get; set; }

        /// <summary>
        /// The preview opens from DocumentCompleted because setting DocumentText loads the page
        /// asynchronously, and previewing earlier would show an incomplete document.
        /// </summary>
        private void PrintWeb(WebBrowser webBrowser)
        {
            #region Try to print

            try
            {
                var browser = new System.Windows.Forms.WebBrowser();
                browser.DocumentCompleted += (s, e) => ((System.Windows.Forms.WebBrowser) s).ShowPrintPreviewDialog();
                browser.DocumentText = HtmlToDisplay;
            }
            catch (Exception)
            {
                throw;
            }

            #endregion
        }

        /// <summary>
        /// The cast gives access to the document's paginator. A null result from GetPrintDialog
        /// ends the method without printing, and other errors are rethrown to the command wrapper.
        /// </summary>
        private void Print(FlowDocument document)
        {
            #region Try to print

            try
            {
                var paginatorSource =(IDocumentPaginatorSource)document;

                var printDialog = XamlTemplatePrinter.GetPrintDialog();
                if (printDialog == null) return;

                var printQueue = printDialog.PrintQueue;
                XamlTemplatePrinter.PrintFlowDocument(printQueue, paginatorSource.DocumentPaginator);
            }
            catch (Exception)
            {
                throw;
            }

            #endregion
        }

        private void PrintX(FlowDocument document)
        {
            var paginatorSource = (IDocumentPaginatorSource)document;
            var printDialog = XamlTemplatePrinter.GetPrintDialog();
            if (printDialog == null) return;

            var printQueue = printDialog.PrintQueue;
            // WPF units are 1/96 inch, so 768 x 1056 gives an 8 x 11 inch page before it is
            // adjusted to the printer queue.
            paginatorSource.DocumentPaginator.PageSize = new Size(768.0, 1056.0);                   // передпечатной подготовки страницы
            XamlTemplatePrinter.PrintFlowDocument(printQueue,
                XamlTemplatePrinter.AdjustFlowDocumentToPage(paginatorSource.DocumentPaginator, printQueue));
        }

        /// <summary>
        /// Builds the XPS output from the paginator of the FlowDocument supplied as the command
        /// parameter.
        /// </summary>
        private void SaveDocumentToXps(FlowDocument document)
        {
            var paginatorSource = (IDocumentPaginatorSource)document;

            var saveDlg = new System.Windows.Forms.SaveFileDialog();
            if (saveDlg == null) return;

            XamlTemplatePrinter.CreateXPSDocument(paginatorSource.DocumentPaginator);
        }

        /// <summary>
        /// The template path is resolved against Environment.CurrentDirectory, so it depends on the
        /// process working directory; this view model is the data rendered into it.
        /// </summary>
        private void SaveXPSButton_Click(object sender, RoutedEventArgs e)
        {
            // Создание потока-документа
            IDocumentPaginatorSource flowDocument = XamlTemplatePrinter.RenderFlowDocumentTemplate(
                Path.Combine(Environment.CurrentDirectory, "XamlDocumentTemplate.xaml"),
                this);


            // Корректировка размера страницы flow-документа для печати
            flowDocument.DocumentPaginator.PageSize = new Size(768.0, 1056.0);


            // Создание и сохранение XPS-документа
            XamlTemplatePrinter.CreateXPSDocument(flowDocument.DocumentPaginator);
        }
    }
}
