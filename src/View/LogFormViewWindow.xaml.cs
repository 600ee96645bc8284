/*
 * Window code-behind that only loads its XAML on construction.
 */
using System.Windows;

namespace Scales.View
{
    public partial class LogFormViewWindow : Window
    {
        public LogFormViewWindow()
        {
            InitializeComponent();
        }
    }
}
