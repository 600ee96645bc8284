/*
 * Window code-behind; the constructor just loads its XAML markup.
 */
using System.Windows;

namespace Scales.View
{
    public partial class AutoCompleteDriverDataWindow : Window
    {
        public AutoCompleteDriverDataWindow()
        {
            InitializeComponent();
        }
    }
}
