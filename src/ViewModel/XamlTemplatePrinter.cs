/*
 * Prints WPF flow documents. A FlowDocument parsed from a XAML template gets a data context, and
 * its paginator is sized to a print queue's page minus fixed margins. The pages are then written
 * to that queue through an XPS writer or saved to an XPS file. The print dialog helper supplies
 * the user's chosen printer, or null on cancel.
 */
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Xml;

namespace Scales.ViewModel
{
    class XamlTemplatePrinter
    {
        public static void CreateXPSDocument(DocumentPaginator paginator)
        {
            // Writes to test.xps in the current working directory, overwriting any existing file.
            using (Package package = Package.Open("test.xps", FileMode.Create))
            {
                using (XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Maximum))
                {
                    XpsSerializationManager XpsSM =
                        new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);
                    XpsSM.SaveAsXaml(paginator);
                }
            }
        }

        /// <summary>
        /// Returns null when the template's root element is not a FlowDocument; the data context is
        /// set only when both the document and the object are non-null.
        /// </summary>
        public static IDocumentPaginatorSource RenderFlowDocumentTemplate(string templatePath, object dataContextObject)
        {
            string flowDocumentTemplate = string.Empty;
            using (StreamReader reader = File.OpenText(templatePath))
            {
                flowDocumentTemplate = reader.ReadToEnd();
            }

            // DTD processing is prohibited and no resolver is set, so the template cannot pull in
            // external entities.
            XmlTextReader xmlReader = new XmlTextReader(new StringReader(flowDocumentTemplate))
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            FlowDocument flowDocument =
                XamlReader.Load(xmlReader) as FlowDocument;

            if (dataContextObject != null)
            {
                if (flowDocument != null) flowDocument.DataContext = dataContextObject;
            }
            return flowDocument;
        }

        public static PrintDialog GetPrintDialog()
        {
            PrintDialog printDialog = null;

            // Create a print dialog and return it if the user selects a printer and clicks Print
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                printDialog = dialog;
            }

            return printDialog;
        }

        private static void PrintDocumentPaginator(XpsDocumentWriter xpsDocumentWriter, DocumentPaginator document)
        {
            xpsDocumentWriter.Write(document);
        }

        private static XpsDocumentWriter GetPrintXpsDocumentWriter(PrintQueue printQueue)
        {
            return PrintQueue.CreateXpsDocumentWriter(printQueue);
        }

        public static void PrintFlowDocument(PrintQueue printQueue, DocumentPaginator document)
        {
            XpsDocumentWriter xpsDocumentWriter = GetPrintXpsDocumentWriter(printQueue);
            PrintDocumentPaginator(xpsDocumentWriter, document);
        }

        public static DocumentPaginator AdjustFlowDocumentToPage(DocumentPaginator document, PrintQueue printQueue)
        {
            PrintTicket printTicket = printQueue.UserPrintTicket;
            double pageWidth = printTicket.PageMediaSize.Width.Value;
            double pageHeight = printTicket.PageMediaSize.Height.Value;

            // WPF measures in device-independent units of 1/96 inch, so the sides get 1.25 in
            // (120) and the top and bottom 1 in (96). Example: an 816 x 1056 page (US Letter)
            // becomes 576 x 864. The paginator passed in is changed and returned.
            double newPageLeftMargin = 1.25 * 96;
            double newPageRightMargin = 1.25 * 96;
            double newPageTopMargin = 1 * 96;
            double newPageBottomMargin = 1 * 96;
            double newPageWidth = pageWidth - newPageLeftMargin - newPageRightMargin;
            double newPageHeight = pageHeight - newPageTopMargin - newPageBottomMargin;
            document.PageSize = new Size(newPageWidth, newPageHeight);
            return document;
        }
    }
}
