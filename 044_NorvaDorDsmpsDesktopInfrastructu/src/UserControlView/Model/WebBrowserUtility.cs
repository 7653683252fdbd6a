using System.Windows;
using System.Windows.Controls;


namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlView.Model
{
    using System.Windows;
    using System.IO;
    using System.Windows.Controls;

    // Helper class allows for binding to WebBrowser controll via string
    public static class WebBrowserUtility
    {
        /// <summary>
        /// Attached string property that can be bound. Every change re-navigates the WebBrowser it
        /// is set on.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// Only WebBrowser targets react; on any other object the value is stored with no effect. A
        /// null, empty or nonexistent path shows about:blank, so an earlier document is not left on
        /// screen.
        /// </summary>
        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var browser = o as WebBrowser;
                if (browser != null)
                {
                    string uri = e.NewValue as string;
                    if (string.IsNullOrEmpty(uri))
                    {
                        browser.Navigate("about:blank");
                        return;
                    }


                    // The raw value is tested with File.Exists, so it must be a local file path,
                    // not a URL.
                    if (!File.Exists(uri))
                    {
                        browser.Navigate("about:blank");
                        return;
                    }
                    //Navigate() should be called with a fully qualified URL string! "file://" must be added prior to local file path.
                    browser.Navigate("file:///" + uri);
                }
            }
            catch
            {
                // eat exceptions, since WebBrowser is made to throw exceptions when navigating to non-html files
            }
        }
    }
}
