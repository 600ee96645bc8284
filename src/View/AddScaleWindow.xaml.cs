/*
 * Window code-behind whose constructor only loads the XAML markup.
 */
using System.Windows;

namespace Scales.View
{
    public partial class AddScaleWindow : Window
    {
        public AddScaleWindow()
        {
            InitializeComponent();
        }
    }
}
