/*
 * Window code-behind whose constructor only calls InitializeComponent.
 */
using System.Windows;

namespace Scales.View
{
    public partial class AutoCompleteTruckDataWindow : Window
    {
        public AutoCompleteTruckDataWindow()
        {
            InitializeComponent();
        }
    }
}
