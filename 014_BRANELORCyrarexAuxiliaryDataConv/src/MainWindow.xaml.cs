/*
 * Hosts a WPF window that gathers the inputs for building a profile from a keyword file. Those
 * inputs are the keyword and profile paths, an optional rotation angle and a translation mode with
 * custom X/Y/Z offsets, and XAML binds to them through dependency properties. The two Choose
 * handlers fill in the paths. Normalize then parses the text options and passes everything to
 * AddonHelper.BuildProfile. Progress and errors go through LogClient, whose item list is shown in
 * LogView.
 */
using BRANELOR.Cyrarex.Util;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Logging is set up with this window's dispatcher before LogView is bound to
            // LogClient.Items.
            LogClient.Init(this.Dispatcher);
            LogView.ItemsSource = LogClient.Items;
            try
            {
                // Index 0 is the executable path, so index 1 is the first real argument;
                // ElementAtOrDefault gives null when there is none, File.Exists(null) is false,
                // and KeywordFileName then keeps its empty default. Any exception here is
                // swallowed so the window still opens.
                string file = Environment.GetCommandLineArgs().ElementAtOrDefault(1);
                if (System.IO.File.Exists(file))
                {
                    KeywordFileName = file;
                }
            }
            catch { }
        }

        /// <summary>
        /// Numeric options are held as strings, defaulting to "0", and are parsed only when
        /// Normalize runs, so bad text is reported then rather than rejected while typing. Rotation
        /// defaults to off and translation to auto.
        /// </summary>
        public static readonly DependencyProperty KeywordFileNameProperty = DependencyProperty.Register("KeywordFileName", typeof(string), typeof(MainWindow), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty ProfileFileNameProperty = DependencyProperty.Register("ProfileFileName", typeof(string), typeof(MainWindow), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty RotateProperty = DependencyProperty.Register("Rotate", typeof(bool), typeof(MainWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(string), typeof(MainWindow), new UIPropertyMetadata("0"));
        public static readonly DependencyProperty TranslateOptionProperty = DependencyProperty.Register("TranslateOption", typeof(ProfileTranslate), typeof(MainWindow), new UIPropertyMetadata(ProfileTranslate.auto));
        public static readonly DependencyProperty CustomTranslateXProperty = DependencyProperty.Register("CustomTranslateX", typeof(string), typeof(MainWindow), new UIPropertyMetadata("0"));
        public static readonly DependencyProperty CustomTranslateYProperty = DependencyProperty.Register("CustomTranslateY", typeof(string), typeof(MainWindow), new UIPropertyMetadata("0"));
        public static readonly DependencyProperty CustomTranslateZProperty = DependencyProperty.Register("CustomTranslateZ", typeof(string), typeof(MainWindow), new UIPropertyMetadata("0"));

        public string KeywordFileName
        {
            get { return (string)GetValue(KeywordFileNameProperty); }
            set { SetValue(KeywordFileNameProperty, value); }
        }
        public string ProfileFileName
        {
            get { return (string)GetValue(ProfileFileNameProperty); }
            set { SetValue(ProfileFileNameProperty, value); }
        }
        public bool Rotate
        {
            get { return (bool)GetValue(RotateProperty); }
            set { SetValue(RotateProperty, value); }
        }
        public string RotateAngle
        {
            get { return (string)GetValue(RotateAngleProperty); }
            set { SetValue(RotateAngleProperty, value); }
        }
        public ProfileTranslate TranslateOption
        {
            get { return (ProfileTranslate)GetValue(TranslateOptionProperty); }
            set { SetValue(TranslateOptionProperty, value); }
        }
        public string CustomTranslateX
        {
            get { return (string)GetValue(CustomTranslateXProperty); }
            set { SetValue(CustomTranslateXProperty, value); }
        }
        public string CustomTranslateY
        {
            get { return (string)GetValue(CustomTranslateYProperty); }
            set { SetValue(CustomTranslateYProperty, value); }
        }
        public string CustomTranslateZ
        {
            get { return (string)GetValue(CustomTranslateZProperty); }
            set { SetValue(CustomTranslateZProperty, value); }
        }

        /// <summary>
        /// Opens an existing keyword file, starting the dialog at the current path.
        /// </summary>
        private void ChooseKeywordFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.FileName = KeywordFileName;
            open.Title = "Открыть файл Keyword";
            open.Multiselect = false;
            open.DefaultExt = ".kword";
            open.Filter = Strings.KEYWORD_ALLSUPPORTED_FILTER;
            open.CheckFileExists = true;

            if (open.ShowDialog(Application.Current.MainWindow) == true)
            {
                KeywordFileName = open.FileName;
                // An empty profile path is derived from the keyword path, e.g. "C:\d\part.kword"
                // becomes "C:\d\part.profile". A path the user already chose is never overwritten.
                if (string.IsNullOrWhiteSpace(ProfileFileName))
                {
                    ProfileFileName = System.IO.Path.ChangeExtension(KeywordFileName, ".profile");
                }
            }
        }

        private void ChooseProfileFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.FileName = ProfileFileName;
            open.Title = "Открыть файл Profile";
            open.Multiselect = false;
            open.DefaultExt = ".profile";
            open.Filter = $"{Strings.PROFILE_GENERIC_EXPORT_FILTER}|{Strings.PROFILE_SACS_EXPORT_FILTER}|{Strings.PROFILE_ALLSUPPORTED_FILTER}";
            // Existence is not checked, so a profile path that does not exist yet can be picked.
            open.CheckFileExists = false;

            if (open.ShowDialog(Application.Current.MainWindow) == true)
            {
                ProfileFileName = open.FileName;
            }
        }

        private void CloseTool(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Normalize(object sender, RoutedEventArgs e)
        {
            NormalizeAddon();
        }

        /// <summary>
        /// Parse failures downgrade options instead of stopping the build. A bad angle turns
        /// rotation off, and bad custom offsets switch translation to none. BuildProfile still runs
        /// afterwards, and its result is only logged, never thrown.
        /// </summary>
        private void NormalizeAddon()
        {
            LogClient.Log(LogSeverity.Success, "Normalizing addon...");
            // Stays 0 when rotation is off, because TryParse is skipped by the short-circuit.
            double rotateAngle = 0;
            bool rotate = this.Rotate;
            if (rotate && !BRANELORDoubleParser.TryParse(this.RotateAngle, out rotateAngle))
            {
                rotate = false;
                LogClient.Log(LogSeverity.Error, "Failed to parse rotate angle: " + RotateAngle + ". Rotation disabled.");
            }
            ProfileTranslate translateOption = this.TranslateOption;
            // The zero vector is what BuildProfile receives for every mode except a successfully
            // parsed custom one.
            Vector3D customTranslate = new Vector3D(0, 0, 0);
            if (translateOption == ProfileTranslate.custom)
            {
                double x;
                double y;
                double z;
                // The || short-circuits, so after the first failure the later axes are not parsed,
                // and all three offsets are discarded together. For example, "1.5", "abc", "2"
                // gives translateOption none with customTranslate left at (0, 0, 0).
                if (!BRANELORDoubleParser.TryParse(this.CustomTranslateX, out x)
                    || !BRANELORDoubleParser.TryParse(this.CustomTranslateY, out y)
                    || !BRANELORDoubleParser.TryParse(this.CustomTranslateZ, out z))
                {
                    translateOption = ProfileTranslate.none;
                    LogClient.Log(LogSeverity.Error, "Failed to parse custom translate: ["
                        + CustomTranslateX + "][" + CustomTranslateY + "][" + CustomTranslateZ + "]");
                }
                else
                {
                    customTranslate = new Vector3D(x, y, z);
                }
            }

            // The paths are passed on without checks here, including empty ones; the boolean
            // result alone selects the success or failure log message.
            if (AddonHelper.BuildProfile(KeywordFileName, ProfileFileName, translateOption, customTranslate, rotate, rotateAngle))
            {
                LogClient.Log(LogSeverity.Success, "Addon normalized successfully.");
            }
            else
            {
                LogClient.Log(LogSeverity.Error, "Normalize addon - failed.");
            }
        }
    }
}
