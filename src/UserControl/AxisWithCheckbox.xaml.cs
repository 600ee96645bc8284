/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent, adding no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scales.UserControl
{
    /// <summary>
    /// Interaction logic for AxisWithCheckbox.xaml
    /// </summary>
    public partial class AxisWithCheckbox : System.Windows.Controls.UserControl
    {
        public AxisWithCheckbox()
        {
            InitializeComponent();
        }
    }
}
