/*
 * Code-behind for a user control whose constructor loads its XAML-defined content through
 * InitializeComponent; this code-behind adds no other members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Command;

namespace Scales.UserControl
{
    /// <summary>
    /// Interaction logic for FormControll.xaml
    /// </summary>
    public partial class FormControll : System.Windows.Controls.UserControl
    {
        public FormControll()
        {
            InitializeComponent();
        }
    }
}
