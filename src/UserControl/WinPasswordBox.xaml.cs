/*
 * Code-behind for a user control that re-raises a click it handles as its own Click event, with
 * itself as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Scales.UserControl
{
    /// <summary>
    /// Interaction logic for WinPasswordBox.xaml
    /// </summary>
    public partial class WinPasswordBox : System.Windows.Controls.UserControl
    {
        public WinPasswordBox()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler Click;

        private void onButtonClick(Object sender, RoutedEventArgs e)
        {
            // The local copy keeps the null check and the call on one delegate if subscribers
            // change in between.
            RoutedEventHandler handler = Click;
            if(handler != null )
                handler(this, e);
        }
    }
}
