/*
 * Login window that shows the program name with the running assembly's version and forwards each
 * window activation to its LoginViewModel data context.
 */
using System.Reflection;
using System.Windows;
using Scales.ViewModel;

namespace Scales.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : Window
    {
        public LoginView()
        {
            InitializeComponent();

            var assembly = Assembly.GetExecutingAssembly();
            var ver = assembly.GetName().Version;
            var programVersion = string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
            programName.Content = "DordeRen " + programVersion;

            Activated += (sender, args) =>
            {
                // DataContext is read at each activation rather than once, so it can be assigned
                // after the constructor runs.
                var context = (LoginViewModel) DataContext;
                context.Activated(sender, args);
            };
        }
    }
}
