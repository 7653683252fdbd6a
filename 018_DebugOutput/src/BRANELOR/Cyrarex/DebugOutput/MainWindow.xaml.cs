/*
 * Lets the user switch debug reporting on or off and choose its log directory by mirroring two WPF
 * dependency properties onto the static settings of Util.DebugReporting. The defaults are read
 * from those settings when the type is first initialized, and each change callback writes the new
 * value back. The directory button passes the picker's result through the LogDirectory setter, so
 * the same callback applies it.
 */
using System.Windows;

namespace BRANELOR.Cyrarex.DebugOutput
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    public bool Enabled
    {
      get { return (bool)GetValue(EnabledProperty); }
      set { SetValue(EnabledProperty, value); }
    }

    public string LogDirectory
    {
      get { return (string)GetValue(LogDirectoryProperty); }
      set { SetValue(LogDirectoryProperty, value); }
    }

    /// <summary>
    /// The default is captured once, when the type is initialized, so later changes made directly
    /// to DebugReporting do not show up here.
    /// </summary>
    public static readonly DependencyProperty EnabledProperty =
              DependencyProperty.Register(
                  "Enabled", typeof(bool),
                  typeof(MainWindow),
                  new UIPropertyMetadata(BRANELOR.Cyrarex.Util.DebugReporting.IsEnabled, OnEnabledChanged));

    public static readonly DependencyProperty LogDirectoryProperty =
              DependencyProperty.Register(
                  "LogDirectory", typeof(string),
                  typeof(MainWindow),
                  new UIPropertyMetadata(BRANELOR.Cyrarex.Util.DebugReporting.LogDirectory, OnLogDirChanged));

    public MainWindow()
    {
      this.Title = string.Format("Cyrarex Run-Time Debug Output Control (v {0})", VersionClass.ShortVersion);
      this.InitializeComponent();
    }

    private void CloseClick(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void DirPickerClick(object sender, RoutedEventArgs e)
    {
      // A null or empty directory makes the C drive root the picker's starting folder. The result
      // is assigned only when the picker returns true, and the callback runs only if the value
      // actually changes.
      string directory = string.IsNullOrEmpty(LogDirectory) ? "c:\\" : LogDirectory;
      if (Util.DirectoryPicker.PickDirectory(ref directory))
      {
        this.LogDirectory = directory;
      }
    }

    private static void OnEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      Util.DebugReporting.IsEnabled = (bool)e.NewValue;
    }

    private static void OnLogDirChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      Util.DebugReporting.LogDirectory = (string)e.NewValue;
    }
  }
}
