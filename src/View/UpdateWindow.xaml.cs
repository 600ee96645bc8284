/*
 * Window code-behind; its constructor only calls InitializeComponent for XAML.
 */
using System.Windows;

namespace Scales.View
{
    public partial class UpdateWindow : Window
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }
    }
}
