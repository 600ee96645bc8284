/*
 * Code-behind for a WPF user control whose visual tree comes from its markup and is built when the
 * constructor runs.
 */
using Scales.View;
using System.Windows;
using System.Windows.Controls;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for CargoInformation.xaml
    /// </summary>
    public partial class CargoInformation : System.Windows.Controls.UserControl
    {
        public CargoInformation()
        {
            this.InitializeComponent();
        }
    }
}
