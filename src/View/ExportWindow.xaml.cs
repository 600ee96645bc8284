/*
 * Code-behind only: InitializeComponent loads this window's XAML markup.
 */
using System.Windows;

namespace Scales.View
{
    public partial class ExportWindow : Window
    {
        public ExportWindow()
        {
            InitializeComponent();
        }
    }
}
