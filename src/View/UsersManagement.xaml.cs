using System.Windows;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for UsersManagement.xaml
    /// </summary>
    public partial class UsersManagement : Window
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup; named elements are null until it runs.
        /// </summary>
        public UsersManagement()
        {
            this.InitializeComponent();
        }
    }
}
