/*
 * Code-behind for a WPF user control, whose constructor loads the layout declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for WeighingView.xaml
    /// </summary>
    public partial class WeighingView : System.Windows.Controls.UserControl
    {
        public WeighingView()
        {
            this.InitializeComponent();
        }
    }
}
