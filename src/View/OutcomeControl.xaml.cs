/*
 * Code-behind for a WPF user control whose layout is declared in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for OutcomeControl.xaml
    /// </summary>
    public partial class OutcomeControl : System.Windows.Controls.UserControl
    {
        public OutcomeControl()
        {
            // Builds that layout so named elements exist.
            InitializeComponent();
        }
    }
}
