using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Scales.ViewModel;

namespace Scales.View
{
    /// <summary>
    /// Логика взаимодействия для WorkView.xaml
    /// </summary>
    public partial class WorkView
    {
        public WorkView()
        {
            InitializeComponent();
            var assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;
            // Only major.minor.build are shown, and the revision part of the assembly version is
            // left out of the title.
            Title = $"DordeRen {version.Major}.{version.Minor}.{version.Build}";
        }
    }
}
