/*
 * Window code-behind; construction only loads the XAML-defined layout.
 */
using System.Windows;

namespace Scales.View
{
    public partial class EmulationWindow : Window
    {
        public EmulationWindow()
        {
            InitializeComponent();
        }
    }
}
