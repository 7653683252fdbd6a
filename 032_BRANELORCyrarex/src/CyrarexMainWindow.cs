namespace BRANELOR.Cyrarex
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using BRANELOR.Cyrarex.Controls;
    using BRANELOR.Cyrarex.DataModels.FileModels;
    using BRANELOR.Cyrarex.KeywordFileEditor;
    using BRANELOR.Cyrarex.TextEditorView;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using Microsoft.Win32;

    /// <summary>
    /// The main window: menus of the program's commands, the project's files on the left, the
    /// open documents in the middle, the help pane and the find and replace pane.
    /// </summary>
    public class CyrarexMainWindow : Window
    {
        private readonly ListBox _fileList = new ListBox { MinWidth = 200 };
        private readonly TabControl _documents = new TabControl();
        private readonly TabItem _helpTab = new TabItem { Header = "Help", Visibility = Visibility.Collapsed };
        private readonly WebBrowser _helpBrowser = new WebBrowser();
        private readonly TextBox _searchBox = new TextBox { MinWidth = 200 };
        private readonly TextBox _replaceBox = new TextBox { MinWidth = 200 };
        private readonly DockPanel _findPane = new DockPanel { Margin = new Thickness(4), Visibility = Visibility.Collapsed };

        public CyrarexMainWindow()
        {
            Title = "Cyrarex";
            Width = 1024;
            Height = 720;
            FileView = new FileViewVM();
            HelpView = new HelpViewVM();
            FindAndReplaceView = new FindAndReplaceVM();

            var menu = new Menu();
            var file = new MenuItem { Header = "_File" };
            var open = new MenuItem { Header = "_Open..." };
            open.Click += (sender, e) => OpenFile();
            file.Items.Add(open);
            var exit = new MenuItem { Header = "E_xit" };
            exit.Click += (sender, e) => Close();
            file.Items.Add(exit);
            menu.Items.Add(file);
            menu.Items.Add(CreateMenu("_Edit", new ShowFindViewCommand { Name = "Find...", AcceleratorKey = 'f' },
                new ShowReplaceViewCommand { Name = "Replace...", AcceleratorKey = 'r' }, new DefaultFontSizeCommand { Name = "Default Font Size" }));
            menu.Items.Add(CreateMenu("_Tools", new DirectoryCleanupCommand(FolderToClean), new ShowLicenceLoggingInfoCommand()));
            menu.Items.Add(CreateMenu("_Applications", new LaunchCyrarexWaveCommand(), new LaunchCyrarexWindCommand(),
                new LaunchHydrodynamicDataImporterCommand(), new LaunchWindFieldGeneratorCommand()));
            menu.Items.Add(CreateMenu("_Help", new ExternalLinkCommand("Cyrarex on the Web", 'w', VersionClass.ProductURL)));

            _fileList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items") { Source = FileView });
            _fileList.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedItem") { Source = FileView, Mode = BindingMode.TwoWay });
            _fileList.MouseDoubleClick += (sender, e) =>
            {
                if (FileView.SelectedItem != null && !FileView.SelectedItem.DataModel.IsDirectory)
                    ShowDocument(App.DocumentHost.Open(FileView.SelectedItem.DataModel.FullName));
            };
            _documents.SelectionChanged += (sender, e) => App.DocumentHost.ActiveDocument = (_documents.SelectedItem as TabItem)?.Tag as DocumentVM;
            _helpTab.Content = _helpBrowser;
            _documents.Items.Add(_helpTab);
            HelpView.PropertyChanged += OnHelpViewChanged;
            FileView.PropertyChanged += (sender, e) => _fileList.Visibility = FileView.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            FindAndReplaceView.PropertyChanged += OnFindAndReplaceChanged;
            FindAndReplaceView.Activated += (sender, e) => _searchBox.Focus();
            BuildFindPane();

            var root = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(_findPane, Dock.Bottom);
            DockPanel.SetDock(_fileList, Dock.Left);
            root.Children.Add(menu);
            root.Children.Add(_findPane);
            root.Children.Add(_fileList);
            root.Children.Add(_documents);
            Content = root;
        }

        public FileViewVM FileView { get; private set; }

        public HelpViewVM HelpView { get; private set; }

        public FindAndReplaceVM FindAndReplaceView { get; private set; }

        public void OpenProject(string projectFile)
        {
            ProjectManager.LoadProject(projectFile);
            FileView.Refresh();
            Title = string.Format("{0} - Cyrarex", Path.GetFileNameWithoutExtension(projectFile));
        }

        /// <summary>
        /// The folder Directory Cleanup cleans (null while no project is open): with the file view
        /// hidden or nothing selected the project root, otherwise the selected folder itself or the
        /// selected file's folder.
        /// </summary>
        private string FolderToClean()
        {
            if (!ProjectManager.IsInitialized)
                return null;
            if (!FileView.IsVisible || FileView.SelectedItem == null)
                return ProjectManager.RootFolder;
            return FileView.SelectedItem.DataModel.IsDirectory ? FileView.SelectedItem.DataModel.FullName : FileView.SelectedItem.DataModel.Folder;
        }

        private void OpenFile()
        {
            var dialog = new OpenFileDialog { Filter = "Cyrarex Project (*.fcproj)|*.fcproj|All Files (*.*)|*.*" };
            if (dialog.ShowDialog(this) != true)
                return;
            if (Path.GetExtension(dialog.FileName).Equals(".fcproj", StringComparison.OrdinalIgnoreCase))
                OpenProject(dialog.FileName);
            else
                ShowDocument(App.DocumentHost.Open(dialog.FileName));
        }

        /// <summary>
        /// Shows the document in its tab (a new tab for a document not shown yet).
        /// </summary>
        public void ShowDocument(DocumentVM document)
        {
            foreach (var tab in _documents.Items)
            {
                if (((TabItem)tab).Tag == document)
                {
                    ((TabItem)tab).IsSelected = true;
                    return;
                }
            }
            var editor = document is KeywordFileVM ? (document as KeywordFileVM).KeywordView.Editor : (document as TextEditorVM).Editor;
            _documents.Items.Add(new TabItem { Header = document.FileItem.Name, Content = editor, Tag = document, IsSelected = true });
        }

        private void OnHelpViewChanged(object sender, PropertyChangedEventArgs e)
        {
            _helpTab.Visibility = HelpView.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            if (HelpView.IsSelected)
                _helpTab.IsSelected = true;
            if (e.PropertyName == "URL" && !string.IsNullOrEmpty(HelpView.URL))
                _helpBrowser.Navigate(new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Help", HelpView.URL)));
        }

        private void OnFindAndReplaceChanged(object sender, PropertyChangedEventArgs e)
        {
            _findPane.Visibility = FindAndReplaceView.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            _replaceBox.IsEnabled = FindAndReplaceView.IsReplaceMode;
            if (e.PropertyName == "SearchPattern")
                _searchBox.Text = FindAndReplaceView.SearchPattern;
        }

        private void BuildFindPane()
        {
            var findNext = new Button { Content = "Find Next", Margin = new Thickness(4, 0, 0, 0) };
            findNext.Click += (sender, e) => FindNext();
            var replace = new Button { Content = "Replace", Margin = new Thickness(4, 0, 0, 0) };
            replace.Click += (sender, e) => Replace();
            replace.SetBinding(IsEnabledProperty, new Binding("IsReplaceMode") { Source = FindAndReplaceView });
            var close = new Button { Content = "Close", Margin = new Thickness(4, 0, 0, 0) };
            close.Click += (sender, e) => FindAndReplaceView.IsVisible = false;
            _searchBox.TextChanged += (sender, e) => FindAndReplaceView.SearchPattern = _searchBox.Text;
            _replaceBox.TextChanged += (sender, e) => FindAndReplaceView.ReplacePattern = _replaceBox.Text;
            var fields = new StackPanel { Orientation = Orientation.Horizontal };
            fields.Children.Add(new TextBlock { Text = "Find:", Margin = new Thickness(0, 0, 4, 0) });
            fields.Children.Add(_searchBox);
            fields.Children.Add(new TextBlock { Text = "Replace with:", Margin = new Thickness(8, 0, 4, 0) });
            fields.Children.Add(_replaceBox);
            fields.Children.Add(findNext);
            fields.Children.Add(replace);
            fields.Children.Add(close);
            _findPane.Children.Add(fields);
        }

        private ICSharpCode.AvalonEdit.TextEditor ActiveEditor()
        {
            var document = App.DocumentHost.ActiveDocument;
            return document is KeywordFileVM ? (document as KeywordFileVM).KeywordView.Editor : (document as TextEditorVM)?.Editor;
        }

        /// <summary>
        /// Selects the next place of the search text after the selection, from the top again at the
        /// end (case ignored).
        /// </summary>
        private void FindNext()
        {
            var editor = ActiveEditor();
            string pattern = FindAndReplaceView.SearchPattern;
            if (editor == null || string.IsNullOrEmpty(pattern))
                return;
            int index = editor.Text.IndexOf(pattern, editor.SelectionStart + editor.SelectionLength, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
                index = editor.Text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
                editor.Select(index, pattern.Length);
        }

        /// <summary>
        /// Replaces the selection when it is the search text, then finds the next place.
        /// </summary>
        private void Replace()
        {
            var editor = ActiveEditor();
            if (editor != null && string.Equals(editor.SelectedText, FindAndReplaceView.SearchPattern, StringComparison.OrdinalIgnoreCase))
                editor.SelectedText = FindAndReplaceView.ReplacePattern ?? string.Empty;
            FindNext();
        }

        private MenuItem CreateMenu(string header, params CommandModel[] commands)
        {
            var menu = new MenuItem { Header = header };
            foreach (var command in commands)
            {
                CommandBindings.Add(command.CommandBinding);
                var item = new MenuItem { Command = command.Command, Header = command.Name };
                if (command.IconSource != null)
                    item.Icon = new Image { Source = new BitmapImage(new Uri(command.IconSource)), Width = 16, Height = 16 };
                menu.Items.Add(item);
            }
            return menu;
        }
    }
}
