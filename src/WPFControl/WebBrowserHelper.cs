using System.Windows;
using System.Windows.Controls;

namespace Scales.WPFControl
{
    /// <summary>
    /// WebBrowser cannot bind its HTML: the attached property Html hands the bound text to
    /// NavigateToString.
    /// </summary>
    public static class WebBrowserHelper
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached(
            "Html", typeof(string), typeof(WebBrowserHelper), new PropertyMetadata(null, OnHtmlChanged));

        public static string GetHtml(DependencyObject obj)
        {
            return (string)obj.GetValue(HtmlProperty);
        }

        public static void SetHtml(DependencyObject obj, string value)
        {
            obj.SetValue(HtmlProperty, value);
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // NavigateToString refuses an empty text.
            var html = (string)e.NewValue;
            ((WebBrowser)d).NavigateToString(string.IsNullOrEmpty(html) ? "<html></html>" : html);
        }
    }
}
