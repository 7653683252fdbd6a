/*
 * Shows an about window whose text comes from read-only properties, bound through a DataContext
 * that is the window itself. Escape, Enter or the OK button close it, and a clicked hyperlink is
 * handed to URLHelper.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.Wind
{
	public partial class AboutBox : Window
	{
		public string CompanyAddress { get { return (@"1 Sample Street, Exampletown"); } }
		public string CompanyURL { get { return (@"https://www.company.example"); } }
		public string CompanyEmail { get { return (@"support@company.example"); } }
		public string CompanyPhone { get { return (@"+1 555 0100"); } }
		public string CompanyFax { get { return (@"+1 555 0101"); } }
		public string ProductName { get { return (@"Cyrarex Wind"); } }
		/// <summary>
		/// Reports the bitness of the process, not of the OS, so a 32-bit process on a 64-bit OS
		/// shows "(32 bit)".
		/// </summary>
		public string ProductVersion { get { return (string.Format("Version {0} ({1} bit)", VersionClass.FullVersion, (Environment.Is64BitProcess) ? "64" : "32")); } }
		/// <summary>
		/// The unvalidated marker is appended only when VersionClass.IsUntestedBuild is true.
		/// </summary>
		public string ProductConfiguration { get { return (string.Format("{0}{1}", VersionClass.Configuration, VersionClass.IsUntestedBuild ? " (Software not Validated)" : "")); } }
		public string ProductCopyright { get { return "Copyright © 2019, Sample Software Ltd"; } }

		protected override void OnKeyDown(KeyEventArgs args)
		{
			// Quit dialog on ESC or Enter key
			if (args.Key == Key.Escape || args.Key == Key.Return)
			{
				this.Close();
				args.Handled = true;
			}
		}

		public AboutBox()
		{
			// Control views will find binding source in our DataContext / i.e. this object
			this.DataContext = this;
			// Owner is assigned before InitializeComponent, tying the window to the application's
			// main window.
			this.Owner = Application.Current.MainWindow;

			InitializeComponent();
		}

		private void OkBtnClick(object sender, RoutedEventArgs e)
		{
			this.Close();
			e.Handled = true;
		}

		private void WebLinkClick(object sender, RequestNavigateEventArgs e)
		{
			URLHelper.OpenUrl(e.Uri.AbsoluteUri);
			// Handled stops RequestNavigate from routing further once the URI has been passed on.
			e.Handled = true;
		}
	}
}
