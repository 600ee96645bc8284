/*
 * Code-behind that does nothing beyond loading the window's XAML.
 */
using System.Windows;

namespace Scales.View
{
    public partial class ConnectSettingsWindow : Window
    {
        public ConnectSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
