/*
 * Code-behind only: the constructor loads this window's XAML layout.
 */
using System.Windows;

namespace Scales.View
{
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
        }
    }
}
