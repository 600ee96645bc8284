using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scales.UserControl
{
    /// <summary>
    /// Interaction logic for Axis.xaml
    /// </summary>
    public partial class Axis : System.Windows.Controls.UserControl
    {
        public Axis()
        {
            InitializeComponent();
        }

        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            String text = textBox.Text;

            if (text.Length == 0)
            {
                // First character should be a digit from 1 to 9, otherwise ignore the input
                if (e.Text.Length == 1)
                {
                    var c = e.Text[0];
                    // Rejects '0' as well as non-digits, so a leading zero cannot be typed into an
                    // empty box.
                    e.Handled = '0' >= c || c > '9';// Check for numeric input
                }
                else
                {
                    e.Handled = !IsTextAllowed(e.Text);
                }
            }
            else
            {
                e.Handled = !IsTextAllowed(e.Text);
            }
        }

        /// <summary>
        /// A paste that is not plain text, or that holds any non-digit, is cancelled as a whole.
        /// </summary>
        public void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));

                // Validate the contents of the paste. Must contain only numbers
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        private static bool IsTextAllowed(String text)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+"); //regex that matches disallowed text
            // Trimming lets surrounding whitespace pass, e.g. " 12 "; empty or all-space text also
            // passes.
            return !regex.IsMatch(text.Trim());
        }
    }
}
