/*
 * Code-behind; the constructor only loads the window's XAML markup.
 */
using System.Windows;

namespace Scales.View
{
    public partial class ImportWindow : Window
    {
        public ImportWindow()
        {
            InitializeComponent();
        }
    }
}
