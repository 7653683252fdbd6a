/*
 * Collects a parent folder and a project name, shows a preview of the resulting project path and,
 * on OK, creates that folder on disk. The window is its own DataContext, and three dependency
 * properties hold the folder, the name and a full name derived from both through a multi binding
 * built in code. The text boxes bind two-way to folder and name and update on every keystroke.
 * Each update re-evaluates the preview converter, which is fed by folder, name and the own-folder
 * check box. OK reports its outcome through DialogResult, and Enter and Escape route to the same
 * handlers as the buttons.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.IO;
using Forms = System.Windows.Forms;

using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.IO;

namespace BRANELOR.Cyrarex.Wind
{
	public partial class CreateProject : Window
	{
		public static readonly DependencyProperty ProjectFolderProperty = DependencyProperty.Register(
			"ProjectFolder", typeof(string), typeof(CreateProject));
		public string ProjectFolder
		{
			get { return (string)GetValue(ProjectFolderProperty); }
			set { SetValue(ProjectFolderProperty, value); }
		}

		public static readonly DependencyProperty ProjectNameProperty = DependencyProperty.Register(
			"ProjectName", typeof(string), typeof(CreateProject),
			new FrameworkPropertyMetadata()
			);
		public string ProjectName
		{
			get { return (string)GetValue(ProjectNameProperty); }
			set { SetValue(ProjectNameProperty, value); }
		}

		/// <summary>
		/// Driven by the one-way multi binding set in the constructor; assigning it directly
		/// replaces that binding.
		/// </summary>
		public static readonly DependencyProperty ProjectFullNameProperty = DependencyProperty.Register(
			"ProjectFullName", typeof(string), typeof(CreateProject));
		public string ProjectFullName
		{
			get { return (string)GetValue(ProjectFullNameProperty); }
			set { SetValue(ProjectFullNameProperty, value); }
		}

		public CreateProject()
		{
			// Control views will find binding source in our DataContext / i.e. this object
			DataContext = this;

			InitializeComponent();

			// Read default project folder from user settings
			ProjectFolder = BRANELOR.Cyrarex.Wind.Properties.Settings.Default.Settings_ProjectsFolder;

			// Make sure project folder isn't empty... somehow...
			if (null == ProjectFolder)
				ProjectFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			// Start out with something arbitrary
			ProjectName = "Project Name";

			// Maintain dependency property up to date
			MultiBinding fullNameBinding = new MultiBinding();

			// ProjectFolder is added first and ProjectName second, so the converter receives them
			// in that order.
			Binding b = new Binding();
			b.Path = new PropertyPath(ProjectFolderProperty);
			b.Source = this;
			b.Mode = BindingMode.OneWay;
			fullNameBinding.Bindings.Add(b);

			b = new Binding();
			b.Path = new PropertyPath(CreateProject.ProjectNameProperty);
			b.Source = this;
			b.Mode = BindingMode.OneWay;
			fullNameBinding.Bindings.Add(b);

			fullNameBinding.Converter = new PathCombiningMultiConverter();
			fullNameBinding.ConverterParameter = true;

			// Binding on this window makes ProjectFullName recompute whenever either source
			// property changes.
			SetBinding(CreateProject.ProjectFullNameProperty, fullNameBinding);
		}

		protected override void OnInitialized(EventArgs e)
		{
			// Uses the named controls tbPrjFolder, tbPrjName, cbOwnFolder and tbFullName, so they
			// must already exist when this runs.
			base.OnInitialized(e);

			// Set controls binding which is defined through code

			Binding b = new Binding();
			b.Source = this;
			b.Path = new PropertyPath(CreateProject.ProjectFolderProperty);
			// The PropertyChanged trigger pushes each keystroke into ProjectFolder, so the preview
			// follows typing rather than loss of focus.
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			BindingOperations.SetBinding(tbPrjFolder, TextBox.TextProperty, b);

			b = new Binding();
			b.Source = this;
			b.Path = new PropertyPath(CreateProject.ProjectNameProperty);
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			BindingOperations.SetBinding(tbPrjName, TextBox.TextProperty, b);

			// The preview takes folder, name and check box state in that order, matching the
			// indexes read by CyrarexProjectPathGeneratingMultiConverter.
			MultiBinding multi = new MultiBinding();
			multi.Converter = new CyrarexProjectPathGeneratingMultiConverter();

			b = new Binding();
			b.Source = this;
			b.Path = new PropertyPath(CreateProject.ProjectFolderProperty);
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			multi.Bindings.Add(b);

			b = new Binding();
			b.Source = this;
			b.Path = new PropertyPath(CreateProject.ProjectNameProperty);
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			multi.Bindings.Add(b);

			b = new Binding();
			b.Source = cbOwnFolder;
			b.Path = new PropertyPath(CheckBox.IsCheckedProperty);
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			multi.Bindings.Add(b);

			BindingOperations.SetBinding(tbFullName, TextBlock.TextProperty, multi);
			// The same binding fills the tooltip, so the full path can also be read on hover.
			BindingOperations.SetBinding(tbFullName, FrameworkElement.ToolTipProperty, multi);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			BindingOperations.ClearAllBindings(tbPrjFolder);
			BindingOperations.ClearAllBindings(tbPrjName);
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
		{
			bool bRes = true;

			try
			{
				// IsChecked is bool?, so an unchecked or indeterminate box leaves the folder as
				// typed. When it is checked, ProjectFolder itself is overwritten: for example,
				// C:\Work with the name Alpha becomes C:\Work\Alpha.
				if (cbOwnFolder.IsChecked == true)
					ProjectFolder = Path.Combine(ProjectFolder, ProjectName);

				// CreateDirectory does nothing when the folder already exists, so an existing
				// folder is accepted.
				Directory.CreateDirectory(ProjectFolder);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, string.Format("Failed to create project folder: {0}.\n{1}", ProjectFolder, ex.Message), "Cannot create folder", MessageBoxButton.OK, MessageBoxImage.Error);
				bRes = false;
			}

			try
			{
				// Assigning DialogResult on a window opened with ShowDialog also closes it; a
				// failed folder creation still closes, with a false result.
				DialogResult = bRes;
			}
			catch
			{
				// Most likely it was shown with non-modal method - no dialog result
			}

			this.Close();
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				DialogResult = false;
			}
			catch
			{
				// Most likely it was shown with non-modal method - no dialog result
			}

			this.Close();
		}

		private void Browse_Click(object sender, RoutedEventArgs e)
		{
			Forms.FolderBrowserDialog folderDlg = new Forms.FolderBrowserDialog();
			// Browsing starts at the current folder, and the chosen path replaces ProjectFolder
			// only when the user confirms with OK.
			folderDlg.SelectedPath = ProjectFolder;
			folderDlg.ShowNewFolderButton = true;

			// The WinForms dialog takes an IWin32Window owner, so the main WPF window is wrapped
			// before ShowDialog.
			Wpf32Window wpfParent = new Wpf32Window(Application.Current.MainWindow);

			if (Forms.DialogResult.OK == folderDlg.ShowDialog(wpfParent))
			{
				ProjectFolder = folderDlg.SelectedPath;
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter confirms only when both text boxes hold text; whether the path is valid is
				// not checked here.
				if (!string.IsNullOrEmpty(tbPrjName.Text) && !string.IsNullOrEmpty(tbPrjFolder.Text))
					Ok_Click(sender, e);
			}
			else if (e.Key == Key.Escape)
				Cancel_Click(sender, e);
		}
	}

	/// <summary>
	/// Builds the preview text. Wrong input gives an empty string; otherwise it gives the full
	/// folder path, with the project name appended when the own-folder box is ticked.
	/// </summary>
	internal class CyrarexProjectPathGeneratingMultiConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Exactly three non-null values are required; anything else yields an empty preview
			// rather than an exception.
			if (3 != values.Length || values.Count(v => null == v) > 0)
				return "";

			string strFolder = values[0] as string;
			string strName = values[1] as string;
			// Only a value of true triggers the name validation and the name appending below, so
			// with the box unticked any name passes.
			bool? bOwnFolder = values[2] as bool?;

			// Invalid folder or invalid name only when preparing the project own folder?
			if (!CommonOperations.IsValidPath(strFolder, false) || (true == bOwnFolder && !CommonOperations.IsValidFileOrFolderName(strName)))
			{
				return "";
			}

			// check if paths are relative, then we'll use (UserStateManager.GetDefaultProjectsFolder()) as core
			if (Path.IsPathRooted(strFolder))
			{
				// Rooted paths are normalized, for example C:\Work\..\Projects becomes
				// C:\Projects.
				strFolder = Path.GetFullPath(strFolder);
			}
			else
			{
				// A relative folder is resolved against
				// UserStateManager.GetDefaultProjectsFolder(), so Sub becomes that folder plus
				// Sub, with no further normalization.
				strFolder = Path.Combine(UserStateManager.GetDefaultProjectsFolder(), strFolder);
			}

			return ((true == bOwnFolder) ? Path.Combine(strFolder, strName) : strFolder);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
