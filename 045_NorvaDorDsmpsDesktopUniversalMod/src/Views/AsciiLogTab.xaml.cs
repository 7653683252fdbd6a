/*
 * Code-behind for a log tab. The view model is passed to the constructor and becomes the
 * DataContext. SetModel replaces the model on that view model, and each binding update on the log
 * text scrolls to the bottom.
 */
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views
{
	/// <summary>
	/// Interaktionslogik für AsciiLogTab.xaml
	/// </summary>
	public partial class AsciiLogTab : UserControl
	{

		public AsciiLogTab(AsciiLogTabViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;
		}
		/// <summary>
		/// The cast throws if DataContext no longer holds an AsciiLogTabViewModel.
		/// </summary>
		public void SetModel(AsciiLog model)
		{
			((AsciiLogTabViewModel)DataContext).Model = model;
		}

		/// <summary>
		/// Scrolling to the end after each update keeps the newest log lines in view.
		/// </summary>
		private void AsciiLogTextBlock_OnTargetUpdated(object sender, DataTransferEventArgs e)
		{
			AsciiLogScrollViewer.ScrollToEnd();
		}
	}
}
