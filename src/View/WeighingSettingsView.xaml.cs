/*
 * Code-behind for a WPF window; constructing it loads the layout from markup but does not show it.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for WeighingSettingsView.xaml
    /// </summary>
    public partial class WeighingSettingsView : Window
    {
        public WeighingSettingsView()
        {
            InitializeComponent();
        }
    }
}
