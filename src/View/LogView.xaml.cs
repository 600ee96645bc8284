/*
 * Code-behind for a log view. It fixes the grid's row height, lets typed or pasted text through
 * only if it contains nothing but digits and dots, hands log refreshes to the LogViewModel in
 * DataContext, and sizes an embedded web browser to the full scroll size of the page it loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Scales.ViewModel;
using System.Text.RegularExpressions;

namespace Scales.View
{
    /// <summary>
    /// Logic for LogView
    /// </summary>
    public partial class LogView
    {
        public LogView()
        {
            InitializeComponent();
            LogsGrid.RowHeight = 30;
        }

        #region text validation

        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed characters, so "7" or "." reach the box
            // while "a" or "-" are discarded.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste is kept only when it carries string data that passes the filter; any other
            // paste, such as one without text, is cancelled.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text)) { e.CancelCommand(); }
            }
            else { e.CancelCommand(); }
        }

        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9.]");
            // Trimming first means surrounding whitespace is ignored, so " 12.5 " is accepted; an
            // empty or whitespace-only string has no match and also counts as allowed.
            return !regex.IsMatch(text.Trim());
        }

        #endregion

        /// <summary>
        /// The cast throws if DataContext is not a LogViewModel, so the view model must be attached
        /// before this is called.
        /// </summary>
        public void UpdateLogList()
        {
            ((LogViewModel) DataContext).UpdateLogList();
        }

        private void WebBrowser_OnLoadCompleted(object sender, NavigationEventArgs e)
        {
            // The handler can only size a WebBrowser sender; any other sender is ignored.
            var webBrowser = sender as WebBrowser;
            if (webBrowser is null) { return; }

            // Late binding reads the loaded document's root element scroll size, and the control
            // takes that width and height so the whole page fits inside it.
            webBrowser.Width = (double)((dynamic)webBrowser.Document).Body.parentElement.scrollWidth;
            webBrowser.Height = (double)((dynamic)webBrowser.Document).Body.parentElement.scrollHeight;
        }
    }
}
