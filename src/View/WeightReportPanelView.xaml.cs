/*
 * Code-behind for a WPF user control whose appearance is declared in markup.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for WeightReportPanelView.xaml
    /// </summary>
    public partial class WeightReportPanelView : System.Windows.Controls.UserControl
    {
        public WeightReportPanelView()
        {
            // Builds the markup-defined elements; until this runs, the control has no visual
            // content.
            this.InitializeComponent();
        }
    }
}
