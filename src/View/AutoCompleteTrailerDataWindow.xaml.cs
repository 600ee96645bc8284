/*
 * Code-behind only: the constructor loads the window's XAML layout.
 */
using System.Windows;

namespace Scales.View
{
    public partial class AutoCompleteTrailerDataWindow : Window
    {
        public AutoCompleteTrailerDataWindow()
        {
            InitializeComponent();
        }
    }
}
