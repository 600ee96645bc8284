/*
 * Sends each Activated event of the window to the WorkspaceSelectorViewModel in DataContext, which
 * is cast on every call and so must be set before first activation.
 */
using System.Windows;
using Scales.ViewModel;

namespace Scales.View
{
    /// <summary>
    /// Логика взаимодействия для WorkspaceSelectorWindow.xaml
    /// </summary>
    public partial class WorkspaceSelectorWindow
    {
        public WorkspaceSelectorWindow()
        {
            InitializeComponent();
            Activated += (sender, args) =>
                ((WorkspaceSelectorViewModel) DataContext).Activated(sender, args);
        }
    }
}
