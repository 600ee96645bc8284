/*
 * Window code-behind whose constructor just loads its XAML layout.
 */
using System.Windows;

namespace Scales.View
{
    public partial class GlobalSettingWindow : Window
    {
        public GlobalSettingWindow()
        {
            InitializeComponent();
        }
    }
}
