/*
 * Runs the WPF window of a project importer that copies an input project directory to an output
 * directory under a chosen unit system, taking settings from data-bound dependency properties or
 * from the command line. The constructor splits the raw command line into tokens, and
 * ProcessCommandLineArgs maps them onto the window's properties and the static Importer flags,
 * optionally starting at once. BeginProcessing validates the inputs, creates the output directory
 * if needed and hands the work to an Importer on a thread-pool thread. While Importer.Processing
 * is set, the static SetCancelClose and InitiateClose let other code refresh or close the main
 * window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Units;

namespace BRANELOR.Cyrarex.UnitsImporter
{
    public partial class Window1 : Window
    {
        #region GUIFound

        /// <summary>
        /// Set once in the constructor from whether the GUI executable exists beside this assembly;
        /// it is not checked again later.
        /// </summary>
        public bool GUIFound { get; set; }

        #endregion

        #region DirectoryInput Property

        public string DirectoryInput
        {
            get { return (string)GetValue(DirectoryInputProperty); }
            set { SetValue(DirectoryInputProperty, value); }
        }

        /// <summary>
        /// Registered with a change callback so that choosing an input directory also refreshes
        /// ProjectFileName.
        /// </summary>
        public static readonly DependencyProperty DirectoryInputProperty =
            DependencyProperty.Register("DirectoryInput", typeof(string), typeof(Window1),
                                        new UIPropertyMetadata("", new PropertyChangedCallback(OnDirectoryInputChanged)));

        #endregion

        #region Directory Output Property

        public string DirectoryOutput
        {
            get { return (string)GetValue(DirectoryOutputProperty); }
            set { SetValue(DirectoryOutputProperty, value); }
        }

        public static readonly DependencyProperty DirectoryOutputProperty =
            DependencyProperty.Register("DirectoryOutput", typeof(string), typeof(Window1), new UIPropertyMetadata(""));

        #endregion

        #region ProjectFileName Property

        public string ProjectFileName
        {
            get { return (string)GetValue(ProjectFileNameProperty); }
            set { SetValue(ProjectFileNameProperty, value); }
        }

        /// <summary>
        /// Defaults to "Project", the same name BeginProcessing falls back to when this is blank.
        /// </summary>
        public static readonly DependencyProperty ProjectFileNameProperty =
            DependencyProperty.Register("ProjectFileName", typeof(string), typeof(Window1),
                                        new UIPropertyMetadata("Project"));

        #endregion

        #region LaunchGUI Property

        public bool LaunchGUI
        {
            get { return (bool)GetValue(LaunchGUIProperty); }
            set { SetValue(LaunchGUIProperty, value); }
        }

        public static readonly DependencyProperty LaunchGUIProperty =
            DependencyProperty.Register("LaunchGUI", typeof(bool), typeof(Window1), new UIPropertyMetadata(false));

        #endregion

        #region Unit System Property

        /// <summary>
        /// Builds a new two-item array on every read, for binding as the list of choices; the
        /// selected value defaults to Imperial.
        /// </summary>
        public UnitSystem[] UnitSystemChoices { get { return new UnitSystem[] { UnitSystem.Imperial, UnitSystem.Metric }; } }

        public UnitSystem UnitSystem
        {
            get { return (UnitSystem)GetValue(UnitSystemProperty); }
            set { SetValue(UnitSystemProperty, value); }
        }

        public static readonly DependencyProperty UnitSystemProperty =
            DependencyProperty.Register("UnitSystem", typeof(UnitSystem), typeof(Window1),
                                        new UIPropertyMetadata(UnitSystem.Imperial));

        #endregion

        #region AcceptConditions Property

        public bool AcceptConditions
        {
            get { return (bool)GetValue(AcceptConditionsProperty); }
            set { SetValue(AcceptConditionsProperty, value); }
        }

        public static readonly DependencyProperty AcceptConditionsProperty =
            DependencyProperty.Register("AcceptConditions", typeof(bool), typeof(Window1), new UIPropertyMetadata(false));

        #endregion

        /// <summary>
        /// Shown in a message box for -help or -?; the parser also accepts aliases not listed here
        /// (log, open, exitonfinish) and a leading '/' in place of '-'.
        /// </summary>
        const string helpText = "Command line options are as follows:\r\n\r\n" +
                                "-input=\r\nThe Input Project Directory.\r\n\r\n" +
                                "-output=\r\nThe Output Project Directory.\r\n\r\n" +
                                "-Start\r\nOption to automatically start the import process.\r\n\r\n" +
                                "-CreateLog=\r\nOption to control log file creation. Valid options are Yes (the default) and No.\r\n\r\n" +
                                "-OpenLog=\r\nOption to control automatic viewing of log file following process completion. Valid options are Yes and No (the default).\r\n\r\n" +
                                "-Exit\r\nOption to automatically close the Project Importer following process completion.\r\n\r\n" +
                                "-Help\r\nHelp on command line options.";

        /// <summary>
        /// Full path of the GUI executable, worked out in the constructor and passed to every
        /// Importer.
        /// </summary>
        private string _guiPath;

        public Window1()
        {
            // Tokenised before InitializeComponent, but applied only afterwards, because
            // ProcessCommandLineArgs writes to chkEnableLog.
            string[] cmdArgs = GetCommandLineArgs();

            string mypath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _guiPath = Path.Combine(mypath, "BRANELOR.Cyrarex.exe");
            this.GUIFound = File.Exists(_guiPath);

            InitializeComponent();
            chkEnableLog.IsChecked = LogManager.LogEnabled;
            // Set before any command line is processed, since an auto-start can post messages at
            // once.
            MessageManager.Dispatcher = this.Dispatcher;

            // Counts only the tokens left after the program path has been removed.
            if (cmdArgs.Length > 0)
                ProcessCommandLineArgs(cmdArgs);
        }

        /// <summary>
        /// Splits Environment.CommandLine on spaces outside double quotes and drops the quote
        /// characters, so "C:\My App\imp.exe" -input="C:\In Dir" -Start yields C:\My App\imp.exe,
        /// -input=C:\In Dir and -Start.
        /// </summary>
        private string[] GetCommandLineArgs()
        {
            List<string> items = new List<string>();

            string accum = "";
            string cmd = Environment.CommandLine;

            bool inDoubleQuote = false;
            foreach (char ch in cmd)
            {
                // Each quote toggles the state and is never added to a token.
                if (ch == '"')
                    inDoubleQuote = !inDoubleQuote;
                else if (ch == ' ' && !inDoubleQuote && accum.Trim().Length > 0)
                {
                    items.Add(accum.Trim());
                    accum = "";
                }
                else
                    accum += ch;
            }
            // Adds the last token, which has no trailing space to end it.
            if (accum.Trim().Length > 0)
                items.Add(accum.Trim());

            // Removes the program path only when it ends in .exe, with any case; if the program
            // was started some other way, the first token stays and is read as an option.
            if (items.Count > 0 && items[0].ToLower().EndsWith(".exe"))
                items.RemoveAt(0);

            return items.ToArray();
        }

        /// <summary>
        /// Only y, yes or true count as true, with any case or padding; "No", "1" and any other
        /// text give false.
        /// </summary>
        private bool IsTrue(string s)
        {
            string test = s.ToLower().Trim();
            return test == "y" || test == "yes" || test == "true";
        }

        /// <summary>
        /// Options are applied in order, so for a repeated switch the later one wins; unknown
        /// switches are ignored without a message.
        /// </summary>
        private void ProcessCommandLineArgs(string[] cmdArgs)
        {
            string inputDir = "";
            string outputDir = "";
            bool autoStart = false;
            bool autoClose = false;
            // Logging defaults to on unless a log option turns it off.
            bool createLog = true;
            bool openLog = false;
            bool showHelp = false;

            foreach (string s in cmdArgs)
            {
                // Splits on every '=', so a value that itself contains '=' arrives in more than
                // two parts.
                string[] parts = s.Split(new char[] { '=' });
                // Strips a single leading '-' or '/', so "--input" becomes "-input" and matches no
                // case.
                if (parts[0].StartsWith("-") || parts[0].StartsWith("/"))
                    parts[0] = parts[0].Substring(1);

                switch (parts[0].Trim().ToLower())
                {
                    case "?":
                    case "help":
                        showHelp = true;
                        break;
                    case "input":
                        // Joins every part after the first '=' and removes any quotes left in
                        // them.
                        if (parts.Length > 1)
                        {
                            for (int i = 1; i < parts.Length; i++)
                                inputDir += parts[i].Replace("\"", "");
                        }
                        break;
                    case "output":
                        if (parts.Length > 1)
                        {
                            for (int i = 1; i < parts.Length; i++)
                                outputDir += parts[i].Replace("\"", "");
                        }
                        break;
                    case "createlog":
                    case "log":
                        // A bare switch such as -log or -log= means yes; a value is read through
                        // IsTrue.
                        if (parts.Length > 1 && parts[1].Trim().Length > 0)
                            createLog = IsTrue(parts[1]);
                        else
                            createLog = true;
                        break;
                    case "start":
                        if (parts.Length > 1 && parts[1].Trim().Length > 0)
                            autoStart = IsTrue(parts[1]);
                        else
                            autoStart = true;
                        break;
                    case "openlog":
                    case "open":
                        if (parts.Length > 1 && parts[1].Trim().Length > 0)
                            openLog = IsTrue(parts[1]);
                        else
                            openLog = true;
                        break;

                    case "exit":
                    case "exitonfinish":
                        if (parts.Length > 1 && parts[1].Trim().Length > 0)
                            autoClose = IsTrue(parts[1]);
                        else
                            autoClose = true;
                        break;
                }
            }

            // The help box is modal, and the settings below are still applied once it closes.
            if (showHelp)
                MessageBox.Show(helpText);
            // Setting DirectoryInput fires OnDirectoryInputChanged, which can fill ProjectFileName
            // before any auto-start below.
            DirectoryInput = inputDir;
            DirectoryOutput = outputDir;
            chkEnableLog.IsChecked = createLog;

            // These are static flags on Importer, not per-instance settings.
            Importer.CloseOnComplete = autoClose;
            Importer.ViewLog = openLog;

            // Auto-start goes through the same checks as the Start button, including
            // AcceptConditions.
            if (autoStart)
                BeginProcessing();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            BeginProcessing();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // While an import runs, Cancel only sets the static request flag after confirmation;
            // the window stays open.
            if (Importer.Processing)
            {
                if (MessageBox.Show("Are you sure you wish to cancel the current operation?", "Cancel Import", MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                    Importer.CancelRequested = true;
            }
            else
                this.Close();

        }
        private void btnPickInputDir_Click(object sender, RoutedEventArgs e)
        {
            string dirname = this.DirectoryInput;
            // The directory is replaced only when the picker reports a choice; the current text is
            // passed in as its starting value.
            if (DirectoryPicker.PickDirectory(ref dirname))
                this.DirectoryInput = dirname;
        }

        private void btnPickOutputDir_Click(object sender, RoutedEventArgs e)
        {
            string dirname = this.DirectoryOutput;
            if (DirectoryPicker.PickDirectory(ref dirname))
                this.DirectoryOutput = dirname;
        }

        private void btnViewLog_Click(object sender, RoutedEventArgs e)
        {
            LogManager.ViewLog();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, each posting one error
        /// through MessageManager, which is cleared first.
        /// </summary>
        private void BeginProcessing()
        {
            MessageManager.Clear();

            if (!AcceptConditions)
            {
                MessageManager.Add(MessageLevel.Error, "Please acknowledge that you understand the operation of this program by " +
                    "checking the box above.");
                return;
            }

            // Applied before the path checks, so the log setting changes even when the checks
            // below fail; an indeterminate checkbox counts as off.
            LogManager.LogEnabled = chkEnableLog.IsChecked.HasValue ? chkEnableLog.IsChecked.Value : false;

            // Trimming first makes an input made only of spaces count as empty.
            if (String.IsNullOrEmpty(DirectoryInput.Trim()) || !Directory.Exists(DirectoryInput))
            {
                MessageManager.Add(MessageLevel.Error, "The input directory listed does not exist.");
                return;
            }

            // The output directory need not exist yet; it only has to be non-blank, and it is
            // created further down.
            if (String.IsNullOrEmpty(DirectoryOutput.Trim()))
            {
                MessageManager.Add(MessageLevel.Error, "The output directory listed is not valid.");
                return;
            }

            // Both helpers are built from the typed paths with a trailing backslash added and
            // every backslash doubled.
            DirectoryHelper dhInput = new DirectoryHelper((DirectoryInput + '\\').Replace("\\", "\\\\"));
            DirectoryHelper dhOutput = new DirectoryHelper((DirectoryOutput + '\\').Replace("\\", "\\\\"));
            // A blank or whitespace-only name falls back to "Project".
            string fileName = (ProjectFileName.Trim().Length > 0) ? ProjectFileName.Trim() : "Project";

            if (!dhInput.Exists)
            {
                MessageManager.Add(MessageLevel.Error, "The input directory listed does not exist");
                return;
            }

            // Check for nested input and output project directories
            if (!CheckDirNesting(dhInput, dhOutput))
                return;

            if (!dhOutput.Exists)
            {
                bool created;
                // Any exception from CreateDirectory, such as denied access or an invalid path, is
                // treated as a failure to create.
                try { created = Directory.CreateDirectory(dhOutput.FullPath).Exists; }
                catch (Exception) { created = false; }
                if (!created)
                {
                    MessageManager.Add(MessageLevel.Error, "Could not create the output directory. Check that you have permission to create a directory at the nominated location.");
                    return;
                }
                MessageManager.Add(MessageLevel.Info, "Created the output directory (" + DirectoryOutput + ")");
            }

            // The GUI-launch flag passed here combines the user's request with GUIFound.
            Importer imp = new Importer(dhInput, dhOutput, fileName, UnitSystem, _guiPath, this.LaunchGUI && GUIFound, this, this.Dispatcher);
            // The conversion runs on a thread-pool thread so the window stays responsive, and the
            // GUI is launched only when it was requested and BRANELOR.Cyrarex.exe sits beside this
            // assembly.
            System.Threading.ThreadPool.QueueUserWorkItem( (e) => imp.ImportProjectDirs() );
        }


        #region DependencyProperty modifications

        /// <summary>
        /// Looks for *.fcproj files in the new directory and takes the name, without extension, of
        /// the first one returned, so a folder holding Plant.fcproj gives "Plant".
        /// </summary>
        public static void OnDirectoryInputChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            Window1 _this = o as Window1;
            if (_this == null)
                return;

            try
            {
                // An invalid or missing directory, or one with no matching file (an empty array,
                // so projFiles[0] throws), lands in the empty catch, and ProjectFileName keeps its
                // previous value.
                string[] projFiles = Directory.GetFiles((string)e.NewValue, "*.fcproj");
                string projFile = Path.GetFileNameWithoutExtension(Path.GetFileName(projFiles[0]));
                _this.ProjectFileName = projFile;
            }
            catch { }
        }

        #endregion

        #region Utility methods

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Prompts only while an import runs; answering No cancels the close, while Yes lets it
            // go ahead without setting CancelRequested here.
            if (Importer.Processing && MessageBox.Show("Are you sure you wish to close the Project Importer?\nThe current import will be cancelled and files may be left in an unstable state.",
                "Cancel Project Import", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Rejects either directory lying inside the other, testing input-contains-output first and
        /// reporting only the first problem it finds.
        /// </summary>
        private bool CheckDirNesting(DirectoryHelper dhInput, DirectoryHelper dhOutput)
        {
            if (dhInput.IsParent(dhOutput))
            {
                MessageManager.Add(MessageLevel.Error, "The output project directory cannot be a subdirectory of the input project directory");
                return false;
            }

            if (dhOutput.IsParent(dhInput))
            {
                MessageManager.Add(MessageLevel.Error, "The input project directory cannot be a subdirectory of the output project directory");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Static, so it can be called without a reference to the window; it does nothing without a
        /// current Application or when the main window is not a Window1.
        /// </summary>
        public static void SetCancelClose()
        {
            if (Application.Current == null)
                return;

            if (Application.Current.MainWindow is Window1)
                (Application.Current.MainWindow as Window1).DoSetCancelClose();
        }

        /// <summary>
        /// Locks the input controls while Importer.Processing is set and swaps the button captions
        /// between Start/Processing and Close/Cancel.
        /// </summary>
        private void DoSetCancelClose()
        {
            btnPickInputDir.IsEnabled = !Importer.Processing;
            btnPickOutputDir.IsEnabled = !Importer.Processing;
            DirectoryInputBox.IsEnabled = !Importer.Processing;
            DirectoryOutputBox.IsEnabled = !Importer.Processing;
            chkEnableLog.IsEnabled = !Importer.Processing;
            BtnCancel.Content = Importer.Processing ? "_Cancel" : "_Close";
            BtnOK.IsEnabled = !Importer.Processing;
            BtnOK.Content = Importer.Processing ? "Processing" : "_Start";

            // View Log is enabled only when idle, a last log path exists and logging is checked;
            // an indeterminate checkbox disables it.
            btnViewLog.IsEnabled = (!Importer.Processing && LogManager.LastLog.Length > 0 && chkEnableLog.IsChecked.HasValue) ?
                chkEnableLog.IsChecked.Value : false;
        }

        /// <summary>
        /// Closing this way still raises Window_Closing, so the confirmation prompt appears if an
        /// import is still running.
        /// </summary>
        public static void InitiateClose()
        {
            if (Application.Current != null && Application.Current.MainWindow is Window1)
                (Application.Current.MainWindow as Window1).Close();
        }

        #endregion
    }
}
