using System.Windows;

namespace Scales.View
{
    /// <summary>
    /// Road sections of the form; FormViewModel sets the DataContext.
    /// </summary>
    public partial class RoadTypeList : Window
    {
        public RoadTypeList()
        {
            InitializeComponent();
        }
    }
}
