/*
 * Modal preferences window that loads user settings, the global process limit and the crash-report
 * flag into its own dependency properties, which the XAML binds to with the window itself as data
 * context. Values are written back only by Commit. OK, or Return while CanCommit is true, calls
 * Commit, sets a true dialog result and closes. Cancel or Escape closes with a false result
 * without calling Commit. Commit also passes the new process limit to the analysis manager and has
 * the main window rebuild its recent-project commands.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using BRANELOR.Analytics;
using BRANELOR.Cyrarex.Wind.Properties;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.Licensing;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Set application user preferences
    /// </summary>
    public partial class CyrarexWindSettings : Window
    {
        /// <summary>
        /// Each preference is a dependency property so the XAML bindings can read and write it;
        /// none registers metadata, so the bool ones start false, the number ones zero and
        /// ProjectFolder null until OnInitialized fills them.
        /// </summary>
        public static readonly DependencyProperty ProjectFolderProperty =
            DependencyProperty.Register("ProjectFolder", typeof(string), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty AutoUpdateProjFolderProperty =
            DependencyProperty.Register("AutoUpdateProjFolder", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty UseLastProjectProperty =
            DependencyProperty.Register("UseLastProject", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty SaveOnExitProperty =
            DependencyProperty.Register("SaveOnExit", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty AskBeforeReloadingPlotsProperty =
            DependencyProperty.Register("AskBeforeReloadingPlots", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty MaxRecentProjectsProperty =
            DependencyProperty.Register("MaxRecentProjects", typeof(int), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty SaveBeforeRunningProperty =
            DependencyProperty.Register("SaveBeforeRunning", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty MaxAnalysisProcessesProperty =
            DependencyProperty.Register("MaxAnalysisProcesses", typeof(uint), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty GenerateCrashReportsProperty =
            DependencyProperty.Register("GenerateCrashReports", typeof(bool), typeof(CyrarexWindSettings));

        public static readonly DependencyProperty AutoShowCompletionListProperty =
            DependencyProperty.Register("AutoShowCompletionList", typeof(bool), typeof(CyrarexWindSettings));

        /// <summary>
        /// CanCommit gates the Return key path; OnValidationError sets and clears it from binding
        /// validation events.
        /// </summary>
        public static readonly DependencyProperty CanCommitProperty =
            DependencyProperty.Register("CanCommit", typeof(bool), typeof(CyrarexWindSettings));

        public string ProjectFolder
        {
            get { return (string)GetValue(ProjectFolderProperty); }
            set { SetValue(ProjectFolderProperty, value); }
        }

        public bool AutoUpdateProjFolder
        {
            get { return (bool)GetValue(AutoUpdateProjFolderProperty); }
            set { SetValue(AutoUpdateProjFolderProperty, value); }
        }

        public bool UseLastProject
        {
            get { return (bool)GetValue(UseLastProjectProperty); }
            set { SetValue(UseLastProjectProperty, value); }
        }

        public bool SaveOnExit
        {
            get { return (bool)GetValue(SaveOnExitProperty); }
            set { SetValue(SaveOnExitProperty, value); }
        }

        public bool AskBeforeReloadingPlots
        {
            get { return (bool)GetValue(AskBeforeReloadingPlotsProperty); }
            set { SetValue(AskBeforeReloadingPlotsProperty, value); }
        }

        public int MaxRecentProjects
        {
            get { return (int)GetValue(MaxRecentProjectsProperty); }
            set { SetValue(MaxRecentProjectsProperty, value); }
        }

        public bool SaveBeforeRunning
        {
            get { return (bool)GetValue(SaveBeforeRunningProperty); }
            set { SetValue(SaveBeforeRunningProperty, value); }
        }

        public uint MaxAnalysisProcesses
        {
            get { return (uint)GetValue(MaxAnalysisProcessesProperty); }
            set { SetValue(MaxAnalysisProcessesProperty, value); }
        }

        public bool GenerateCrashReports
        {
            get { return (bool)GetValue(GenerateCrashReportsProperty); }
            set { SetValue(GenerateCrashReportsProperty, value); }
        }

        public bool AutoShowCompletionList
        {
            get { return (bool)GetValue(AutoShowCompletionListProperty); }
            set { SetValue(AutoShowCompletionListProperty, value); }
        }

        public bool CanCommit
        {
            get { return (bool)GetValue(CanCommitProperty); }
            set { SetValue(CanCommitProperty, value); }
        }

        public CyrarexWindSettings()
        {
            // DataContext is set before InitializeComponent so the bindings declared in the XAML
            // resolve against this window as they are created.
            DataContext = this;
            InitializeComponent();
            // Starts committable; only a validation error event clears it.
            CanCommit = true;
        }

        /// <summary>
        /// Keyboard shortcuts mirror the buttons: Escape cancels, Return commits only when
        /// CanCommit is true, and all other keys fall to the default case.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    try
                    {
                        // Setting DialogResult throws when the window was shown with Show rather
                        // than ShowDialog; the empty catch lets Close still run in that case.
                        DialogResult = false;
                    }
                    catch { }
                    Close();
                    break;
                case Key.Return:
                    if (CanCommit)
                    {
                        Commit();
                        try
                        {
                            DialogResult = true;
                        }
                        catch { }
                        Close();
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // Loads the stored values into the bound properties, which the bindings then show.
            ProjectFolder = Settings.Default.Settings_ProjectsFolder;
            AutoUpdateProjFolder = Settings.Default.Settings_AutoUpdateProjFolder;
            // The process limit comes from the global configuration object, not from
            // Settings.Default like the others.
            MaxAnalysisProcesses = CyrarexGlobalConfig.Default.MaxProcessesLimit;
            UseLastProject = Settings.Default.Settings_OpenRecentProject;
            MaxRecentProjects = Settings.Default.Settings_MaxRecentProjects;
            SaveBeforeRunning = Settings.Default.Settings_SaveBeforeRunning;
            SaveOnExit = Settings.Default.Settings_SaveOnExit;
            // Crash-report choice is read from the CrashReporting flag here and written back to it
            // in Commit.
            GenerateCrashReports = CrashReporting.GenerateCrashReports;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Settings are stored before the dialog closes, so they are already saved when
            // ShowDialog returns to ShowCyrarexWindSettingsCommand.
            Commit();
            try
            {
                DialogResult = true;
            }
            catch { }
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling Commit, so any edits held in the properties are discarded.
            try
            {
                DialogResult = false;
            }
            catch { }
            Close();
        }

        private void ResetUI_Click(object sender, RoutedEventArgs e)
        {
            // Restores the main window's default layout at once, independent of OK or Cancel; a
            // wait cursor override is set for the work and reset with null afterwards.
            App.SetMouseCursorOverride(Cursors.Wait, false);
            (Application.Current.MainWindow as CyrarexWindMainWindow).RestoreDefaultLayout();
            // Disabling the button means the reset can run only once per opening of the dialog.
            resetUILayout.IsEnabled = false;
            App.SetMouseCursorOverride(null, true);
        }

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Tracks only the latest event: an Added error blocks Return commits and a Removed one
            // allows them again.
            CanCommit = (e.Action == ValidationErrorEventAction.Removed);
        }

        /// <summary>
        /// Writes each loaded property back. The process limit is stored first, then read back from
        /// the configuration, cast to int and passed with the machine's logical processor count and
        /// the licence's process cap, so the running analysis manager receives the new limit at
        /// once. Last, the main window rebuilds its recent-project commands so a changed
        /// MaxRecentProjects takes effect.
        /// </summary>
        private void Commit()
        {
            Settings.Default.Settings_ProjectsFolder = ProjectFolder;
            Settings.Default.Settings_AutoUpdateProjFolder = AutoUpdateProjFolder;  
            CyrarexGlobalConfig.Default.MaxProcessesLimit = MaxAnalysisProcesses;
            AnalysisManager.GetInstance().SetMaxAnalysisProcesses((int)CyrarexGlobalConfig.Default.MaxProcessesLimit, BRANELOR.Cyrarex.Licensing.Licensing.GetNumberOfLogicalProcessors(), BRANELOR.Cyrarex.Licensing.Licensing.MaxProcsToRunFromLicence());
            Settings.Default.Settings_OpenRecentProject = UseLastProject;
            Settings.Default.Settings_MaxRecentProjects = MaxRecentProjects;
            Settings.Default.Settings_SaveBeforeRunning = SaveBeforeRunning;
            Settings.Default.Settings_SaveOnExit = SaveOnExit;
            CrashReporting.GenerateCrashReports = GenerateCrashReports;

            (Application.Current.MainWindow as CyrarexWindMainWindow).SetRecentProjectCommands();
        }

    }
}
