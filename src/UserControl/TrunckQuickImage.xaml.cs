/*
 * Code-behind for a user control that only loads its XAML layout through InitializeComponent, with
 * no added members.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scales.UserControl
{
    /// <summary>
    /// Interaction logic for TrunckQuickImage.xaml
    /// </summary>
    public partial class TrunckQuickImage : System.Windows.Controls.UserControl
    {
        public TrunckQuickImage()
        {
            InitializeComponent();
        }
    }
}
