/*
 * Shows a document in an embedded WebBrowser once that browser has loaded, reading the file named
 * by RichTextBoxFile from the application's base directory.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlView.View
{
    using System;
    using System.IO;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for DocumentPreview.xaml
    /// </summary>
    public partial class DocumentPreview : UserControl
    {
        /// <summary>
        /// Path, relative to the application directory, of the document to preview
        /// </summary>
        public string RichTextBoxFile { get; set; }
        /// <summary>
        /// Construct new DocumentPreview
        /// </summary>
        public DocumentPreview()
        {
            this.InitializeComponent();
        }

        private void webBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no path set, the browser keeps whatever it already shows.
                if (string.IsNullOrEmpty(this.RichTextBoxFile))
                {
                    return;
                }
                // Plain concatenation with no separator added, e.g. base C:\App\ and "Docs\a.rtf"
                // give C:\App\Docs\a.rtf.
                String filePath = AppDomain.CurrentDomain.BaseDirectory + this.RichTextBoxFile;
                if (!File.Exists(filePath))
                {
                    return;
                }

                // Navigate gets a local path; any exception from it or from the checks above is
                // caught and ignored.
                this.webBrowser.Navigate(filePath);
            }
            catch (Exception)
            {
            }
        }
    }
}
