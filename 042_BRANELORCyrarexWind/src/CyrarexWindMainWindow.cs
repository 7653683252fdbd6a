using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using BRANELOR.Cyrarex.Controls;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Components;
using BRANELOR.Cyrarex.Wind.Project;
using BRANELOR.Cyrarex.Wind.Properties;
using BRANELOR.Cyrarex.Wind.SimulationsView;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// The main window: menus and a tool bar of the program's commands, the project's components
    /// and simulations on the left, the selected component's values (to edit) and the help pane on
    /// the right.
    /// </summary>
    public class CyrarexWindMainWindow : Window
    {
        private const double DEFAULT_WIDTH = 1024;
        private const double DEFAULT_HEIGHT = 720;

        private readonly MenuItem _recentProjectsMenu = new MenuItem { Header = "_Recent Projects" };
        private readonly List<CommandModel> _recentProjectCommands = new List<CommandModel>();
        private readonly TreeView _projectTree = new TreeView { MinWidth = 220 };
        private readonly System.Windows.Forms.PropertyGrid _componentEditor = new System.Windows.Forms.PropertyGrid();
        private readonly WebBrowser _helpBrowser = new WebBrowser();
        private readonly TabControl _rightPanes = new TabControl();
        private readonly TabItem _helpTab;

        public CyrarexWindMainWindow()
        {
            Title = "Cyrarex Wind";
            SimulationsView = new SimulationsViewVM();
            HelpView = new HelpViewVM();
            HelpView.PropertyChanged += OnHelpViewChanged;

            var menu = new Menu();
            var toolBar = new ToolBar();
            menu.Items.Add(CreateMenu("_File", toolBar,
                new NewProjectCommand { Name = "New Project...", AcceleratorKey = 'n' },
                new OpenProjectCommand { Name = "Open Project...", AcceleratorKey = 'o' },
                new SaveProjectCommand(), new SaveProjectAsCommand(), new CloseProjectCommand(),
                new SaveAsCyrarexProjectCommand(), new OpenAsCyrarexProjectCommand(), new ExitCommand()));
            ((MenuItem)menu.Items[0]).Items.Insert(((MenuItem)menu.Items[0]).Items.Count - 1, _recentProjectsMenu);
            menu.Items.Add(CreateMenu("_Simulation", toolBar,
                new RunCurrentSimulationCommand { Name = "Run Current Simulation", AcceleratorKey = 'r' },
                new PauseAllAnalysesCommand(), new ResumeAllAnalysesCommand(), new StopAllAnalysesCommand(),
                new CancelAnalysisJobGenerationCommand()));
            menu.Items.Add(CreateMenu("S_ervices", toolBar,
                new StartServicesCommand { Name = "Start Cyrarex Service", IsVisibleInToolBar = false },
                new StartServicesInDebugModeCommand(), new RestartServicesCommand(), new ResetServicesCommand()));
            menu.Items.Add(CreateMenu("_Tools", toolBar, new ShowCyrarexWindSettingsCommand(),
                new DirectoryCleanupCommand(() => WindProjectManager.Instance.RootFolder)));
            menu.Items.Add(CreateMenu("_Help", toolBar,
                new ShowHelpTopicExternalCommand("", "Cyrarex Help"), new ContactSupportCommand(), new AboutCyrarexWindCommand()));

            _projectTree.SelectedItemChanged += (sender, e) =>
                _componentEditor.SelectedObject = (e.NewValue as TreeViewItem)?.Tag is BaseComponentView view ? view.ComponentData : null;
            _componentEditor.PropertyValueChanged += (sender, e) => WindProjectManager.Instance.Touch();
            _rightPanes.Items.Add(new TabItem { Header = "Component", Content = new WindowsFormsHost { Child = _componentEditor } });
            _helpTab = new TabItem { Header = "Help", Content = _helpBrowser, Visibility = Visibility.Collapsed };
            _rightPanes.Items.Add(_helpTab);

            var body = new DockPanel();
            DockPanel.SetDock(_projectTree, Dock.Left);
            body.Children.Add(_projectTree);
            body.Children.Add(_rightPanes);
            var root = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(toolBar, Dock.Top);
            root.Children.Add(menu);
            root.Children.Add(toolBar);
            root.Children.Add(body);
            Content = root;

            RestoreDefaultLayout();
            SetRecentProjectCommands();

            WindProjectManager.Initialized += OnProjectChanged;
            WindProjectManager.UnInitialized += OnProjectChanged;
            WindProjectManager.Instance.SimulationsCollectionChanged += (sender, e) => RefreshProjectTree();
            WindAnalysisManager.Instance.Initialize();

            if (Settings.Default.Settings_OpenRecentProject)
            {
                var recent = UserStateManager.GetRecentProjects().FirstOrDefault();
                if (recent != null && File.Exists(recent))
                    WindProjectManager.Instance.OpenProject(recent);
            }
        }

        public SimulationsViewVM SimulationsView { get; private set; }

        public HelpViewVM HelpView { get; private set; }

        /// <summary>
        /// Stops the analyses when simulations run, asking the user first unless withoutAsking;
        /// false when the user keeps them running.
        /// </summary>
        public bool StopAllSimulations(bool withoutAsking)
        {
            if (!SimulationsView.GetSimulations().Any(s => s.IsInProgress))
                return true;
            if (!withoutAsking && MessageBox.Show(this, "Simulations are running. Do you want to stop them?", "Cyrarex Wind",
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return false;
            DataModels.AnalysisInteraction.AnalysisManager.GetInstance().StopAll();
            return true;
        }

        /// <summary>
        /// Back to the window's size and panes as at first start.
        /// </summary>
        public void RestoreDefaultLayout()
        {
            WindowState = WindowState.Normal;
            Width = DEFAULT_WIDTH;
            Height = DEFAULT_HEIGHT;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _projectTree.Width = double.NaN;
            HelpView.IsVisible = false;
            _rightPanes.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the recent projects menu from the settings.
        /// </summary>
        public void SetRecentProjectCommands()
        {
            foreach (var command in _recentProjectCommands)
            {
                CommandBindings.Remove(command.CommandBinding);
                command.Dispose();
            }
            _recentProjectCommands.Clear();
            _recentProjectsMenu.Items.Clear();
            foreach (var project in UserStateManager.GetRecentProjects().Take(Settings.Default.Settings_MaxRecentProjects))
            {
                var command = new OpenRecentProjectCommand(project);
                _recentProjectCommands.Add(command);
                _recentProjectsMenu.Items.Add(CreateMenuItem(command));
            }
            _recentProjectsMenu.IsEnabled = _recentProjectCommands.Count > 0;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            var project = WindProjectManager.Instance;
            if (project.IsInitialized && Settings.Default.Settings_SaveOnExit && project.IsDirty)
                project.SaveProject();
            if (!project.CloseProject())
                e.Cancel = true;
            else
                Settings.Default.Save();
        }

        private void OnProjectChanged(object sender, EventArgs e)
        {
            var project = WindProjectManager.Instance;
            if (project.IsInitialized)
            {
                UserStateManager.AddToRecentProjects(project.ProjectFileItem.FullName);
                SetRecentProjectCommands();
                Title = string.Format("{0} - Cyrarex Wind", project.ProjectName);
            }
            else
            {
                Title = "Cyrarex Wind";
            }
            RefreshProjectTree();
        }

        private void RefreshProjectTree()
        {
            _projectTree.Items.Clear();
            var project = WindProjectManager.Instance;
            if (!project.IsInitialized)
                return;
            _projectTree.Items.Add(CreateTreeItem("Environment", new[] { project.GlobalEnvironment }));
            _projectTree.Items.Add(CreateTreeItem("Structure", project.Structure.Children));
            foreach (var simulation in project.Simulations)
                _projectTree.Items.Add(CreateTreeItem(simulation.Name, simulation.Children));
        }

        private static TreeViewItem CreateTreeItem(string header, IEnumerable<BaseComponentData> components)
        {
            var item = new TreeViewItem { Header = header, IsExpanded = true };
            foreach (var view in components.Select(ComponentFactory.CreateComponentView).Where(v => v != null))
            {
                var viewItem = new TreeViewItem { Header = view.ComponentData.Name, Tag = view, ContextMenu = new ContextMenu() };
                foreach (var command in view.Commands)
                {
                    viewItem.CommandBindings.Add(command.CommandBinding);
                    viewItem.ContextMenu.Items.Add(new MenuItem { Header = command.Name, Command = command.Command, CommandTarget = viewItem });
                }
                item.Items.Add(viewItem);
            }
            return item;
        }

        private void OnHelpViewChanged(object sender, PropertyChangedEventArgs e)
        {
            _helpTab.Visibility = HelpView.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            if (HelpView.IsSelected)
                _helpTab.IsSelected = true;
            if (e.PropertyName == "URL" && !string.IsNullOrEmpty(HelpView.URL))
            {
                string page = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Settings.Default.HelpFolder, HelpView.URL);
                _helpBrowser.Navigate(new Uri(page));
            }
        }

        private MenuItem CreateMenu(string header, ToolBar toolBar, params CommandModel[] commands)
        {
            var menu = new MenuItem { Header = header };
            foreach (var command in commands)
            {
                menu.Items.Add(CreateMenuItem(command));
                if (command.IsVisibleInToolBar && command.IconSource != null)
                {
                    var button = new Button { Command = command.Command, ToolTip = command.Name, Content = CreateIcon(command) };
                    button.SetBinding(VisibilityProperty, new System.Windows.Data.Binding("IsVisible") { Source = command, Converter = new BooleanToVisibilityConverter() });
                    toolBar.Items.Add(button);
                }
            }
            return menu;
        }

        private MenuItem CreateMenuItem(CommandModel command)
        {
            CommandBindings.Add(command.CommandBinding);
            var item = new MenuItem { Command = command.Command, Icon = CreateIcon(command) };
            item.SetBinding(HeaderedItemsControl.HeaderProperty, new System.Windows.Data.Binding("Name")
            {
                Source = command,
                Converter = new AcceleratorConverter(command.AcceleratorKey)
            });
            item.SetBinding(VisibilityProperty, new System.Windows.Data.Binding("IsVisible") { Source = command, Converter = new BooleanToVisibilityConverter() });
            return item;
        }

        private static Image CreateIcon(CommandModel command)
        {
            return command.IconSource == null ? null : new Image { Source = new BitmapImage(new Uri(command.IconSource)), Width = 16, Height = 16 };
        }

        /// <summary>
        /// Marks the command's accelerator letter in its menu text ("_").
        /// </summary>
        private sealed class AcceleratorConverter : System.Windows.Data.IValueConverter
        {
            private readonly char _key;

            public AcceleratorConverter(char key)
            {
                _key = key;
            }

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var text = (value as string ?? string.Empty).Replace("_", "__");
                int index = _key == '\0' ? -1 : text.IndexOf(_key.ToString(), StringComparison.OrdinalIgnoreCase);
                return index < 0 ? text : text.Insert(index, "_");
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
