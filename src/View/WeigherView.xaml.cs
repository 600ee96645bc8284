/*
 * Code-behind for a WPF user control; the constructor builds its content from the paired markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for WeigherView.xaml
    /// </summary>
    public partial class WeigherView : System.Windows.Controls.UserControl
    {
        public WeigherView()
        {
            this.InitializeComponent();
        }
    }
}
