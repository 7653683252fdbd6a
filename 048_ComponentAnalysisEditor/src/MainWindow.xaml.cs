/*
 * Main window of a chromatogram peak-area editor: readers registered by extension in
 * InitializeChart load samples into DataManager, and the chart, lists, bands and input boxes are
 * handed to UIManager, which redraws them. The constructor sets lisencefile from a hardware key or
 * from license.txt, and that flag gates saving, export, spreadsheet windows, peak-range drawing
 * and the compound key commands. Left drags on chartSingle stretch one Band from a pool of 20 into
 * an area on each selected compound, and right drags pan the X axis. Project I/O builds or applies
 * ProjectData on the UI thread and runs only file access in Task.Run, while clipboard copy hides
 * band shading, retries, and can paste into Excel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Microsoft.Win32;
using System.Windows.Shell;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set true by a left press in OnMouseDownSingle only when GetNextAreaBand returned a band,
        /// and cleared on left release; OnMouseMoveSingle moves that band's end only while it is
        /// true.
        /// </summary>
        private bool dragChartSingle;
        /// <summary>
        /// OnMouseMoveSingle runs its cursor tracking and band-stretching block only while this is
        /// false.
        /// </summary>
        private bool dragChartMoveSingle;
        /// <summary>
        /// Both axes are cached by InitializeChart from the first X and Y axis of ViewXY; the X
        /// axis converts mouse pixels to retention-time values, and both are passed to ProjectIO on
        /// save and load.
        /// </summary>
        private AxisX axisXSingle;
        private AxisY axisYSingle;
        /// <summary>
        /// Points at the first band of areaBandsSingle and is passed to UIManager.BandSingle; the
        /// drag handlers themselves pick bands through GetNextAreaBand.
        /// </summary>
        private Band areaBandSingle;
        /// <summary>
        /// cursorSingle0 is added first and so sits at index 0 of LineSeriesCursors, cursorSingle1
        /// at index 1; OnMouseMoveSingle and Button_Click_color address them by those indexes, so
        /// the Add order in InitializeChart matters.
        /// </summary>
        private LineSeriesCursor cursorSingle0;
        private LineSeriesCursor cursorSingle1;
        /// <summary>
        /// Created empty by InitializeChart and handed to UIManager.LineSeriesSingle in the
        /// constructor.
        /// </summary>
        private List<PointLineSeries> lineSeriesSingle;
        /// <summary>
        /// True while the right button is held; every mouse move then shifts the X axis range so
        /// the value under the pointer stays at dragValue.
        /// </summary>
        private bool isDragged;
        /// <summary>
        /// X-axis value under the pointer at the moment the right button went down, used as the
        /// anchor for panning.
        /// </summary>
        private double dragValue;

        /// <summary>
        /// The constructor treats a positive RY2_Find result as a key being present and passes that
        /// result to RY2_Open as its first argument, where a return of 0 means the key opened.
        /// </summary>
        [DllImport("Rockey2.dll")]
        static extern int RY2_Find();
        [DllImport("Rockey2.dll")]
        static extern int RY2_Open(int mode, int uid, ref int hid);
        /// <summary>
        /// Holds the physical address string of the first network interface found up, read by the
        /// license-file check one character at a time.
        /// </summary>
        public string str { get; set; }
        /// <summary>
        /// Set from the license file as a fixed base time moved by the fourth dash field times 10
        /// hours; the license is rejected once the current time is more than 30 days past it, and
        /// the Version dialog shows its year and month.
        /// </summary>
        public DateTime datetime_limit { get; set; }
        /// <summary>
        /// Starts false in the constructor and is set true only by a successful key open or a
        /// passing license file; save, export, spreadsheet windows, band drawing and the key
        /// commands return early or do nothing while it is false.
        /// </summary>
        public bool lisencefile { get; set; }
        /// <summary>
        /// While false, Key.S assigns stacking offsets; the other S branch and Key.X both set it
        /// back to false.
        /// </summary>
        public bool stack_graph { get; set; }

        /// <summary>
        /// Starts at 0, becomes 1 when the legend toggle is checked and 2 after any area import
        /// whose dialog returned a file.
        /// </summary>
        public int sample_name_value { get; set; }
        /// <summary>
        /// Set by InitializeChart from the config theme digit: 1 for themes 1 and 3, 0 for theme 2
        /// and for the no-match branch.
        /// </summary>
        public int themec { get; set; }

        // アプリケーション側 Project IO
        private async void MenuItemSaveProject_Click(object sender, RoutedEventArgs e)
        {
            // Without a license the menu item silently does nothing: no dialog, no message.
            if (!lisencefile)
            {
                // ライセンスがなければ早期リターン
                return;
            }

            // ----------------------
            // 1. 保存先を確定（UIスレッド実行が必須）
            // ----------------------
            var dialog = new SaveFileDialog
            {
                Filter = "MCAT project (*.mcatproj)|*.mcatproj|XML (*.xml)|*.xml|All Files|*.*",
                FilterIndex = 1
            };

            // ダイアログはキャンセル可能なので最初にユーザー入力を取る
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // Started before the try so that every path after this point, including exceptions,
            // reaches the finally that clears the taskbar progress.
            SetTaskbarIndeterminate();

            try
            {
                // 先にUI操作通知を返す
                await Task.Yield();

                // ----------------------
                // 2. 保存データ構築（UI依存を完全切り離す）
                // ----------------------
                var sourceSamples = DataManager.Instance.Samples ?? new List<Sample>();
                // A null Samples list is treated as empty, so the counts become 0 and an empty
                // project is still built and written.
                int sampleCount = sourceSamples.Count;
                int compoundCount = CountSampleCompounds(sourceSamples);

                SetOperationStatus($"Saving project... Samples: {sampleCount}, Compounds: {compoundCount}");
                // Yielding hands control back to the dispatcher so the status text is drawn before
                // BuildFromApp runs synchronously on the UI thread and blocks rendering.
                await Task.Yield();

                // この時点では Task.Run に渡していない。
                // Sample / CompoundData から ProjectData をメインスレッドで構築するだけ。
                ProjectData project = ProjectIO.BuildFromApp(
                    sourceSamples,
                    axisXSingle,
                    axisYSingle
                );

                SetOperationStatus($"Writing project file... Samples: {sampleCount}, Compounds: {compoundCount}");
                await Task.Yield();

                // ----------------------
                // 3. ファイル書き込みはバックグラウンドで安全に実行
                // ----------------------
                await Task.Run(() =>
                {
                    // Only the write runs on the thread pool; project is already complete and
                    // dialog.FileName is read inside the lambda. The await resumes on the UI
                    // thread, so the status update and MessageBox below run there.
                    ProjectIO.SaveToFile(project, dialog.FileName);
                });

                SetOperationStatus($"Saved project. Samples: {sampleCount}, Compounds: {compoundCount}");
                MessageBox.Show("プロジェクトを保存しました。", "Save project",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Catches failures from BuildFromApp and from SaveToFile alike, since an exception
                // inside Task.Run is rethrown by the await.
                SetOperationStatus($"Save project failed: {ex.Message}");
                MessageBox.Show("プロジェクト保存中にエラーが発生しました:\n" + ex.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ClearTaskbarProgress();
            }
        }
        /// <summary>
        /// Unlike save, loading is not gated by lisencefile, so an unlicensed session can still
        /// open a project.
        /// </summary>
        private async void MenuItemLoadProject_Click(object sender, RoutedEventArgs e)
        {
            // 1. ダイアログでファイルを選ぶのはUIスレッドでやる
            var dialog = new OpenFileDialog
            {
                Filter = "MCAT project (*.mcatproj)|*.mcatproj|XML (*.xml)|*.xml|All Files|*.*",
                FilterIndex = 1
            };

            if (dialog.ShowDialog() != true)
            {
                // キャンセル
                return;
            }

            // Set only after the user picks a file, so a cancelled dialog never touches the
            // taskbar; from here on the finally clears it, including the early returns for a
            // missing file or a null project.
            SetTaskbarIndeterminate();

            try
            {
                SetOperationStatus("Loading project file...");
                await Task.Yield();

                // 2. ファイル存在チェックだけ先にする
                if (!System.IO.File.Exists(dialog.FileName))
                {
                    SetOperationStatus("Load project failed: file not found.");
                    MessageBox.Show("ファイルが見つかりません。", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // 3. ファイル読込だけを Task.Run に流す
                ProjectData? project = await Task.Run(() =>
                {
                    // LoadFromFile runs on the thread pool; a null result is handled below as a
                    // failed read rather than an exception.
                    return ProjectIO.LoadFromFile(dialog.FileName);
                });

                if (project == null)
                {
                    SetOperationStatus("Load project failed.");
                    MessageBox.Show("プロジェクトの読み込みに失敗しました。", "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Counts come from the loaded ProjectData before it is applied, so the status line
                // reports what the file held.
                int sampleCount = project.Samples == null ? 0 : project.Samples.Count;
                int compoundCount = CountProjectCompounds(project);
                SetOperationStatus($"Applying project... Samples: {sampleCount}, Compounds: {compoundCount}");
                await Task.Yield();

                // 4. ここから先は UI スレッドで実行する
                //    ProjectIO.ApplyToApp が Sample / CompoundData / DataManager / UIManager を触るため、
                //    必ずメインスレッドで実施する。
                var samples = DataManager.Instance.Samples;
                // Unlike save, a null Samples list aborts here, because ApplyToApp is given the
                // existing DataManager list itself rather than a new one.
                if (samples == null)
                {
                    SetOperationStatus("Load project failed: Samples is null.");
                    MessageBox.Show("DataManager.Instance.Samples が null です。",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Runs on the UI thread; the three UIManager calls after it refresh the sample
                // list, compound list and chart from the applied data.
                ProjectIO.ApplyToApp(project, samples, axisXSingle, axisYSingle);

                // UIを更新
                UIManager.Instance.UpdateSampleList();
                UIManager.Instance.UpdateCompoundListParam();
                UIManager.Instance.UpdateChartSingle();

                SetOperationStatus($"Loaded project. Samples: {sampleCount}, Compounds: {compoundCount}");

                MessageBox.Show("プロジェクトを読み込みました。",
                    "Load project", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                SetOperationStatus($"Load project failed: {ex.Message}");
                MessageBox.Show("プロジェクト読み込み中にエラーが発生しました:\n" + ex.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ClearTaskbarProgress();
            }
        }


        /// <summary>
        /// Despite the name this sets Normal state at 0.5, a half-filled bar, on every open window
        /// and again on the main window.
        /// </summary>
        private void SetTaskbarIndeterminate()
        {
            foreach (Window window in Application.Current.Windows)
            {
                SetWindowTaskbarProgress(window, TaskbarItemProgressState.Normal, 0.5);
            }

            SetWindowTaskbarProgress(Application.Current.MainWindow, TaskbarItemProgressState.Normal, 0.5);
        }

        /// <summary>
        /// Counterpart of SetTaskbarIndeterminate: sets None at 0 on the same windows, removing the
        /// bar.
        /// </summary>
        private void ClearTaskbarProgress()
        {
            foreach (Window window in Application.Current.Windows)
            {
                SetWindowTaskbarProgress(window, TaskbarItemProgressState.None, 0);
            }

            SetWindowTaskbarProgress(Application.Current.MainWindow, TaskbarItemProgressState.None, 0);
        }

        /// <summary>
        /// A null window is skipped and a missing TaskbarItemInfo is created on first use, so
        /// callers can pass any window without preparing it.
        /// </summary>
        private static void SetWindowTaskbarProgress(Window window, TaskbarItemProgressState state, double value)
        {
            if (window == null)
            {
                return;
            }

            if (window.TaskbarItemInfo == null)
            {
                window.TaskbarItemInfo = new TaskbarItemInfo();
            }

            window.TaskbarItemInfo.ProgressState = state;
            window.TaskbarItemInfo.ProgressValue = value;
        }

        // 操作中/完了の状態を表示
        private void SetOperationStatus(string message)
        {
            // Returns silently when the text block is absent, so callers such as UIManager need no
            // check of their own.
            if (TextBlockOperationStatus == null)
            {
                return;
            }

            // The exact text "Ready" is shown bare; any other message gets a time prefix, for
            // example "14:05:09  Loaded project. Samples: 3, Compounds: 12".
            if (message == "Ready")
            {
                TextBlockOperationStatus.Text = "Ready";
                return;
            }

            TextBlockOperationStatus.Text = DateTime.Now.ToString("HH:mm:ss") + "  " + message;
        }

        /// <summary>
        /// Sums the Data counts of non-null samples and skips null Data; for samples with 4, null
        /// Data and 2 entries the result is 6, and a null list gives 0.
        /// </summary>
        private static int CountSampleCompounds(List<Sample>? samples)
        {
            if (samples == null)
            {
                return 0;
            }

            return samples
                .Where(s => s != null && s.Data != null)
                .Sum(s => s.Data.Count);
        }

        /// <summary>
        /// Same sum over the saved form: Compounds counts of non-null project samples, 0 for a null
        /// project or a null Samples list.
        /// </summary>
        private static int CountProjectCompounds(ProjectData project)
        {
            if (project == null || project.Samples == null)
            {
                return 0;
            }

            return project.Samples
                .Where(s => s != null && s.Compounds != null)
                .Sum(s => s.Compounds.Count);
        }

        /// <summary>
        /// Pool of band objects filled by InitializeChart; the band at index i is the one drawn for
        /// a compound's next area when it already has i areas. Its initializer runs before the
        /// constructor body, so the list exists when InitializeChart uses it.
        /// </summary>
        List<Band> areaBandsSingle = new();
        public MainWindow()
        {
            // Must come first: it creates the named controls that the views, InitializeChart and
            // the license messages rely on.
            InitializeComponent();

            // UIManager に WPF用 View / Status を渡す
            UIManager.Instance.OperationStatusUpdater = SetOperationStatus;
            UIManager.Instance.SampleView = new WpfSampleView(listViewSamples);
            UIManager.Instance.CompoundView = new WpfCompoundView(listViewCompound);
            // Runs before the two assignments below because it creates lineSeriesSingle and
            // configures chartSingle; handing them over earlier would pass null.
            InitializeChart();
            UIManager.Instance.ChartSingle = chartSingle;
            UIManager.Instance.LineSeriesSingle = lineSeriesSingle;


            // The key check and the license-file check below are the only places that set this to
            // true.
            lisencefile = false;

             sample_name_value = 0;
            int status = 0;
            int uid = unchecked((int)0xB5AE0E79); // 認識用ID
            int hid = 0;  // int型へrefで受け取るように修正

            // Rockey2 の RY2_Find 実行によりライセンスキー手続き
            status = RY2_Find();
            // Key path: the constructor returns in both outcomes, so license.txt is never read
            // when a key is found, even if opening it fails.
            if (status > 0)
            {
                if (RY2_Open(status, uid, ref hid) == 0)
                {
                    lisencefile = true;
                }
                else
                {
                    System.Windows.MessageBox.Show("Dongle is NG!");
                }
                return;
            }

            // ライセンスファイルを開く
            try
            {

                // Reads license.txt from the working directory; the content is split on ':', field
                // 1 must start with an 8-digit serial and field 2 holds dash-separated numbers. A
                // missing file, a missing field or a non-numeric part throws and ends in the catch
                // below.
                System.IO.StreamReader sr = new System.IO.StreamReader("license.txt",
                System.Text.Encoding.GetEncoding("ASCII"));
                String[] kk = sr.ReadToEnd().ToString().Split(':');

                String seri1 = kk[1].Substring(0, 8);//serial   

                String[] kk1 = kk[2].Split('-');
                // Takes the first interface that is up; if none qualifies str stays unset and the
                // indexing below throws into the catch.
                foreach (System.Net.NetworkInformation.NetworkInterface nif in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if ((nif.OperationalStatus == OperationalStatus.Up) && (nif.GetPhysicalAddress() != null))
                    {
                        System.Net.NetworkInformation.PhysicalAddress address = nif.GetPhysicalAddress();
                        str = address.ToString();
                        break;
                    }
                }

                // Convert.ToInt64 on a char yields its character code, so '0' gives 48 and 'A'
                // gives 65; twelve characters are needed or indexing throws.
                Int64 cc = Convert.ToInt64(str[0]);
                Int64 cc1 = Convert.ToInt64(str[1]);
                Int64 cc2 = Convert.ToInt64(str[2]);
                Int64 cc3 = Convert.ToInt64(str[3]);
                Int64 cc4 = Convert.ToInt64(str[4]);
                Int64 cc5 = Convert.ToInt64(str[5]);
                Int64 cc6 = Convert.ToInt64(str[6]);
                Int64 cc7 = Convert.ToInt64(str[7]);
                Int64 cc8 = Convert.ToInt64(str[8]);
                Int64 cc9 = Convert.ToInt64(str[9]);
                Int64 cc10 = Convert.ToInt64(str[10]);
                Int64 cc11 = Convert.ToInt64(str[11]);
                // Each Cal string is a sum of character codes plus a constant; since every code is
                // at least 48, each sum is at least 96 and has a second digit to take below.
                String Cal1 = (cc + cc11 + 10).ToString();
                String Cal2 = (cc1 + cc10 + 90).ToString();
                String Cal3 = (cc2 + cc9 + 70).ToString();
                String Cal4 = (cc3 + cc8 + 20).ToString();
                String Cal5 = (cc4 + cc7).ToString();
                String Cal6 = (cc5 + cc6 + 80).ToString();
                String Cal7 = (cc3 + cc5).ToString();
                String Cal8 = (cc3 + cc8 + 50).ToString();
                // Cal9 joins the second digit of each of the eight sums into an eight-digit
                // string, which is then split into two four-digit halves.
                String Cal9 = Cal1[1].ToString() + Cal2[1].ToString() + Cal3[1].ToString() + Cal4[1].ToString() + Cal5[1].ToString() + Cal6[1].ToString() + Cal7[1].ToString() + Cal8[1].ToString();
                String Cal10 = Cal9[4].ToString() + Cal9[5].ToString() + Cal9[6].ToString() + Cal9[7].ToString();
                String Cal2A = Cal9[0].ToString() + Cal9[1].ToString() + Cal9[2].ToString() + Cal9[3].ToString();
                long Cal11 = Math.Abs(long.Parse(Cal2A));

                long Cal12;
                long Cal13;
                Cal12 = Math.Abs(long.Parse(Cal10));

                // Rebuilds the eight digits as one number: halves 0123 and 4567 give 123 * 10000 +
                // 4567 = 1234567, the leading zero being dropped just as long.Parse drops it from
                // the serial.
                Cal13 = Math.Abs(Cal11) * 10000 + Cal12;
                // A serial mismatch only shows a message; lisencefile is decided by the passcode
                // and date checks that follow.
                if (long.Parse(seri1) != Cal13)
                {
                    MessageBox.Show("The serial number is wrong.");

                }
                DateTime dt = DateTime.Now;
                DateTime dt_limit = new DateTime(2023, 3, 1, 3, 0, 0);
                DateTime dt_limit2 = new DateTime(2021, 11, 13, 3, 0, 0);
                // kk1[3] counts units of 10 hours from the base time, so a value of 12 moves it by
                // 120 hours; dt_limit3 then allows 30 more days.
                datetime_limit = dt_limit2.AddHours(long.Parse(kk1[3]) * 10);
                DateTime dt_limit3 = datetime_limit.AddDays(30);
                Int64 CallCal1 = Math.Abs(Math.Abs(Cal11 - Cal12) - 1972);
                Int64 CallCal2 = Math.Abs(CallCal1 - long.Parse(kk1[3]) - 1972);
                // The first dash field must be 100 and the next two must equal the values derived
                // from the address halves and kk1[3]; otherwise the flag is forced false.
                if (long.Parse(kk1[0]) == 100 && long.Parse(kk1[1]) == CallCal1 && long.Parse(kk1[2]) == CallCal2)
                {
                    lisencefile = true;
                }
                else
                {
                    MessageBox.Show("The passcode is different.");
                    lisencefile = false;
                }
                // The date window is checked after the passcode, so a matching passcode is still
                // turned off when the current time is outside it.
                if (dt > dt_limit3 || dt < dt_limit)
                {
                    MessageBox.Show("Please renew your license.");
                    lisencefile = false;
                }
                sr.Close();
            }
            catch
            {
                // Reached on any read or parse failure; the read-only message is shown only when
                // the flag is still false.
                if (lisencefile == false)
                {
                    MessageBox.Show("can't find the license file. Start in read-only mode");
                }
            }
        }

        private void MenuItemOpenDataFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            // The extensions listed are the ones InitializeChart registers with DataFactory; "All
            // files" lets any other file reach ReadSample.
            dialog.Filter = "Data files (*.txt;*.lcd;*.hmd)|*.txt;*.lcd;*.hmd|All files (*.*)|*.*";

            var result = dialog.ShowDialog();

            if (result == true)
            {
                LoadDataSample(dialog.FileName);
            }
        }

        // アプリケーション側 Agilent .d フォルダ読込
        private void MenuItemOpenAgilentDataFolder_Click(object sender, RoutedEventArgs e)
        {
            // A folder dialog is needed because an Agilent .d dataset is a directory; its path
            // goes to LoadDataSample exactly like a file path, and InitializeChart registers a
            // reader under ".d".
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = "Select Agilent MassHunter .d folder";
                dialog.ShowNewFolderButton = false;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LoadDataSample(dialog.SelectedPath);
                }
            }
        }

        // サンプル読込（ファイル / Agilent .d フォルダ共通）
        private void LoadDataSample(string path)
        {
            System.Console.WriteLine(path);

            // Agilent .d 読込もSample読込として開始状態を表示する。
            SetOperationStatus($"Loading samples... 0/1: {System.IO.Path.GetFileName(path)}");

            // A null result is the only failure signal handled here; either way the status ends as
            // "Ready", and only a successful read adds the sample and refreshes the list.
            Sample? sample = DataFactory.Instance.ReadSample(path);
            if (sample != null)
            {
                DataManager.Instance.AddSample(sample);
                UIManager.Instance.UpdateSampleList();
                SetOperationStatus("Ready");
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.InvalidData, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                SetOperationStatus("Ready");
            }
        }

        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            // The application shuts down only on an explicit Yes.
            var result = System.Windows.MessageBox.Show(Properties.Resources.ExitApplication, Properties.Resources.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }

        private void MenuItemImport_Click(object sender, RoutedEventArgs e)
        {
            // No filter is set, so any file may be chosen; DataFactory decides by the registered
            // area readers whether it can be read.
            var dialog = new Microsoft.Win32.OpenFileDialog();

            var result = dialog.ShowDialog();

            if (result == true)
            {
                System.Console.WriteLine(dialog.FileName);

                var samples = DataManager.Instance.Samples;
                if (samples is not null)
                {
                    // samples is passed by ref; only a true result refreshes the compound list,
                    // and sample_name_value is set to 2 whether the import succeeded or not.
                    if (DataFactory.Instance.ReadArea(ref samples, dialog.FileName))
                    {
                        UIManager.Instance.UpdateCompoundListParam();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.InvalidData, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    sample_name_value = 2;
                }
            }
        }

        private void MenuItemExport_Click(object sender, RoutedEventArgs e)
        {
            // Without a license the export menu item silently does nothing.
            if (!lisencefile)
            {
                // ライセンスがなければ早期リターン
                return;
            }

            // UIManagerから操作対象のサンプルを一時的に取得する
            var samples = UIManager.Instance.CurrentSelectedSamples;
            // With no selection the export still runs, writing from an empty sample list.
            if (samples is null)
            {
                // 対象が無ければ空リスト
                samples = new List<Sample>();
            }

            var dialog = new SaveFileDialog
            {
                Filter = "Excel File(*.xlsx)|*.xlsx|All Files(*.*)|*.*",
                FilterIndex = 1
            };
            // OKボタンがクリックされたとき
            if (dialog.ShowDialog() == true)
            {
                string path = dialog.FileName;

                // DataFactoryのWriteArea関数呼び出し
                // 引数: サンプルリストとファイルパス
                try
                {
                    // A false result and a thrown exception both end in an error message; success
                    // shows nothing.
                    if (!DataFactory.Instance.WriteArea(samples, path))
                    {
                        System.Windows.MessageBox.Show("Export failed: " + path, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Export failed: " + ex.Message, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void MenuItemEditSpreadSheet_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new, non-modal Window2 on every click, only for a licensed session.
            if (lisencefile == true)
            {
                Window2 Ms = new Window2();
                Ms.Show();
            }
        }

        private void MenuItemResultSpreadSheet_Click(object sender, RoutedEventArgs e)
        {

            // Same as the edit sheet: a new non-modal Window4 per click, only when licensed.
            if (lisencefile == true)
            {
                Window4 Ms = new Window4();
                Ms.Show();
            }
        }
        private void MenuItemOption2_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItemVersion_Click(object sender, RoutedEventArgs e)
        {
            var versionInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            var since_year = datetime_limit.Year;
            var since_month = datetime_limit.Month;
            string info;
            // The dialog text depends only on lisencefile; datetime_limit is read for it even when
            // unlicensed.
            if (lisencefile == true)
            {
                info = "lisence since : " + since_year + "/" + since_month;
            }
            else
            {
                info = "lisence nothing, read mode";
            }
            info += "\nContact information : product@vendor.example";
            System.Windows.MessageBox.Show(Properties.Resources.VersionPrefix + versionInfo + System.Environment.NewLine + info, "DrateVio,Inc.", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void MenuItemConfig_Click(object sender, RoutedEventArgs e)
        {
            // The config window opens non-modally and without a license check.
            var config = new Window1();
            config.Show();
        }


        private void InitializeChart()
        {
            try
            {
                // Reads config.txt and looks for a line like "theme : 3", ignoring case and
                // surrounding spaces; only a single digit is captured. A missing file throws into
                // the empty catch below, and setup continues with the theme the chart already has.
                System.IO.StreamReader sg = new System.IO.StreamReader("config.txt",
                System.Text.Encoding.GetEncoding("ASCII"));
                String[] kkg = { "", Regex.Match(sg.ReadToEnd(), @"(?im)^\s*theme\s*:\s*(\d)\s*$").Groups[1].Value };
                // kkg[1] is the digit of the "theme : N" line, empty when there is none, so the
                // default theme is kept.
                if (kkg[1] == null)
                {
                    chartSingle.ColorTheme = ColorTheme.LightGrayVignetting3D;
                    themec = 0;
                }
                else if (kkg[1] == "1")
                {
                    // Digits other than 1, 2 and 3 match no branch and leave the theme unchanged
                    // and themec at 0.
                    chartSingle.ColorTheme = ColorTheme.Dark;
                    themec = 1;
                }
                else if (kkg[1] == "2")
                {
                    chartSingle.ColorTheme = ColorTheme.LightGrayVignetting2DWhite;
                    themec = 0;
                }
                else if (kkg[1] == "3")
                {
                    // Theme 3 starts from the 2D gray theme, then forces white chart and graph
                    // backgrounds and hides both major grids.
                    chartSingle.ColorTheme = ColorTheme.LightGrayVignetting2D;
                    chartSingle.ChartBackground.GradientFill = GradientFill.Linear;
                    chartSingle.ChartBackground.Color = System.Windows.Media.Color.FromRgb(255, 255, 255);
                    chartSingle.ViewXY.GraphBackground.GradientFill = GradientFill.Linear;
                    chartSingle.ViewXY.GraphBackground.Color = System.Windows.Media.Colors.White;
                    chartSingle.ViewXY.YAxes[0].MajorGrid.Visible = false;
                    chartSingle.ViewXY.XAxes[0].MajorGrid.Visible = false;
                    themec = 1;
                }
            }
            catch
            {
            }

            // アプリケーション側 WPF入力レイヤー接続
            UIManager.Instance.TextBox1 = TextBox1;
            // UIManager reads these boxes later; decimal123 in particular is parsed by copyclip as
            // the number of decimals for RT, intensity and baseline.
            UIManager.Instance.decimal123 = decimal123;
            UIManager.Instance.show_range1 = show_range1;
            UIManager.Instance.show_range2 = show_range2;
            UIManager.Instance.show_range3 = show_range3;
            UIManager.Instance.show_range4 = show_range4;
            UIManager.Instance.show_range5 = show_range5;
            UIManager.Instance.SmoothSigmaBox = SmoothSigmaBox;
            UIManager.Instance.threshold = threshold;

            // .txtを処理するデータリーダーの登録(SimpleDataReaderクラスで処理)
            DataFactory.Instance.RegisterDataReader(".txt", new SimpleDataReader());

            // .lcdを処理するデータリーダーの登録（LcdDataReaderクラスで処理）
            DataFactory.Instance.RegisterDataReader(".lcd", new LcdDataReader());

            // .hmdを処理するデータリーダーの登録（HiveDataReaderクラスで処理）
            DataFactory.Instance.RegisterDataReader(".hmd", new HiveDataReader());

            // .dを処理するデータリーダーの登録（AgilentMassHunterDataReaderクラスで処理）
            DataFactory.Instance.RegisterDataReader(".d", new AgilentMassHunterDataReader());

            // The same .xlsx extension serves both directions: ReadArea in MenuItemImport_Click
            // and WriteArea in MenuItemExport_Click.
            DataFactory.Instance.RegisterAreaReader(".xlsx", new SimpleAreaReader());

            DataFactory.Instance.RegisterAreaWriter(".xlsx", new SimpleAreaWriter());

            chartSingle.ChartRenderOptions.UpdateType = ChartUpdateTypes.AutomaticRefresh;

            // XYチャートの作成処理
            chartSingle.MouseDown += OnMouseDownSingle;
            // The three chart handlers share dragChartSingle, isDragged and dragValue; mouse down
            // starts a band or a pan, move stretches or pans, and up commits the area or ends the
            // pan.
            chartSingle.MouseUp += OnMouseUpSingle;
            chartSingle.MouseMove += OnMouseMoveSingle;

            chartSingle.ViewXY.XAxes[0].AllowScrolling = true;

            // zoom off     
            chartSingle.ViewXY.ZoomPanOptions.PanDirection = PanDirection.BothXAndY;
            // The built-in primary-button action is turned off so the left drag is free for
            // drawing bands; the secondary button pans through the library as well as through
            // isDragged in the handlers.
            chartSingle.ViewXY.ZoomPanOptions.DevicePrimaryButtonAction = UserInteractiveDeviceButtonAction.None;
            chartSingle.ViewXY.ZoomPanOptions.DeviceSecondaryButtonAction = UserInteractiveDeviceButtonAction.Pan;

            chartSingle.ViewXY.LegendBoxes[0].Visible = false;

            chartSingle.ViewXY.YAxes[0].AutoFormatLabels = false;
            // Fixed scientific labels, for example 12345 is shown as 1.2E+04; the axis starts at
            // 0.
            chartSingle.ViewXY.YAxes[0].LabelsNumberFormat = "0.0E+00";
            chartSingle.ViewXY.YAxes[0].Minimum = 0;
            chartSingle.ViewXY.LegendBoxes[0].Layout = LegendBoxLayout.Arrange;
            chartSingle.ViewXY.LegendBoxes[0].Position = LegendBoxPositionXY.OutsideTopRight;
            chartSingle.Title.Visible = false;

            chartSingle.ViewXY.YAxes[0].LabelTicksGap = 0;
            chartSingle.ViewXY.XAxes[0].LabelTicksGap = 0;

            chartSingle.ViewXY.YAxes[0].MinorGrid.Visible = false;
            chartSingle.ViewXY.YAxes[0].AutoDivSeparationPercent = 50;
            chartSingle.ViewXY.XAxes[0].AutoDivSeparationPercent = 50;
            // Margins stay at the layout set here instead of being recomputed on each redraw.
            chartSingle.ViewXY.AxisLayout.AutoAdjustMargins = false;

            axisXSingle = chartSingle.ViewXY.XAxes[0];
            axisYSingle = chartSingle.ViewXY.YAxes[0];

            axisXSingle.Title.Text = "Retention time (min)";
            axisYSingle.Title.Text = "Intensity";

            lineSeriesSingle = new List<Arction.Wpf.Charting.SeriesXY.PointLineSeries>();

            areaBandsSingle.Clear();
            // Twenty bands are created hidden with zero width and a semi-transparent white fill
            // (alpha 100); how many can be used also depends on
            // CompoundData.GetConfiguredMaxAreaCount through GetNextAreaBandIndex.
            for (int i = 0; i < 20; i++)
            {
                Band bd = new Band();
                bd.AssignXAxisIndex = 0;
                bd.ValueBegin = 0;
                bd.ValueEnd = 0;

                bd.Fill.Color = System.Windows.Media.Color.FromArgb(100, 255, 255, 255);
                bd.Fill.GradientFill = GradientFill.Solid;

                bd.Visible = false;
                // The fill set here is what RestoreAreaBandsAfterClipboardCopy puts back after a
                // copy.
                bd.LegendBoxIndex = 2;
                areaBandsSingle.Add(bd);
                chartSingle.ViewXY.Bands.Add(bd);
            }

            // First selected area becomes the current drag target.
            areaBandSingle = areaBandsSingle[0];

            // Both the single band and the whole pool are shared with UIManager, which can show or
            // move them when it redraws.
            UIManager.Instance.BandSingle = areaBandSingle;
            UIManager.Instance.BandsSingle = areaBandsSingle;

            // Cursor setting
            cursorSingle0 = new LineSeriesCursor(chartSingle.ViewXY, axisXSingle);
            chartSingle.ViewXY.LineSeriesCursors.Add(cursorSingle0);
            cursorSingle0.LineStyle.Color = System.Windows.Media.Color.FromArgb(150, 255, 0, 0);
            cursorSingle0.SnapToPoints = false;
            cursorSingle0.TrackPoint.Color1 = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
            cursorSingle0.LineStyle.Width = 10;
            cursorSingle0.Visible = true;

            // Index 1 of LineSeriesCursors: its line and track point are fully transparent and it
            // starts hidden; OnMouseMoveSingle shows it and moves it to the nearest data point.
            cursorSingle1 = new LineSeriesCursor(chartSingle.ViewXY, axisXSingle);
            chartSingle.ViewXY.LineSeriesCursors.Add(cursorSingle1);
            cursorSingle1.LineStyle.Color = System.Windows.Media.Color.FromArgb(0, 255, 0, 0);
            cursorSingle1.SnapToPoints = false;
            cursorSingle1.TrackPoint.Color1 = System.Windows.Media.Color.FromArgb(0, 255, 255, 255);
            cursorSingle1.TrackPoint.Width = 18;
            cursorSingle1.TrackPoint.Height = 18;
            cursorSingle1.TrackPoint.BodyThickness = 4;
            cursorSingle1.TrackPoint.BorderWidth = 2;

            // With a transparent colour this very wide line is never drawn; what can be seen is
            // the track point sized above.
            cursorSingle1.LineStyle.Width = 12000;
            cursorSingle1.Visible = false;

            // The Y axis follows the visible data automatically after zoom or pan.
            chartSingle.ViewXY.ZoomPanOptions.AutoYFit.Enabled = true;
        }

        // データカーソル表示の切替
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // A missing toggle button counts as unchecked, which hides the data cursor and turns
            // cursor tracking off.
            bool showData = toggleButton?.IsChecked == true;

            // カーソル追従状態を、チェック状態に合わせる。
            UIManager.Instance.EnableCursorTracking = showData;

            var dataCursor = chartSingle.ViewXY.DataCursor;
            dataCursor.Visible = showData;

            if (showData)
            {
                // Tag, colour indicator and title colour are turned off and the fonts shrunk each
                // time the cursor is shown; hiding leaves these settings as they are.
                dataCursor.ShowTag = false;
                dataCursor.ShowColorIndicator = false;
                dataCursor.Results.UseSeriesTitleColor = false;
                dataCursor.Results.TitleFont.Size = 10;
                dataCursor.Results.DataRowFont.Size = 8;
            }

            UIManager.Instance.UpdateChartSingle();
        }

        // legendの表示、非表示処理
        private void ToggleButton_Click_legend(object sender, RoutedEventArgs e)
        {
            // Checking shows the legend and copies each selected sample's name into every one of
            // its compounds' Samplename before the lists and chart are refreshed; unchecking only
            // hides the legend.
            if (toggleButton_legend.IsChecked == true)
            {
                UIManager.Instance.ChartSingle.ViewXY.LegendBoxes[0].Visible = true;
                sample_name_value = 1;
                var samples = UIManager.Instance.CurrentSelectedSamples;
                if (samples is null)
                {
                    samples = new List<Sample>();
                }
                foreach (var sample in samples)
                {
                    for (var i = 0; i < sample.Data.Count; ++i)
                    {
                        sample.GetCompoundData(i).Samplename = sample.Name;
                    }
                }
                UIManager.Instance.UpdateCompoundListParam();
                UIManager.Instance.UpdateChartSingle();
            }
            else
            {
                UIManager.Instance.ChartSingle.ViewXY.LegendBoxes[0].Visible = false;
            }
        }

        /// <summary>
        /// A right press on the axis sets isDragged, so the next mouse moves pan with whatever
        /// dragValue was last recorded.
        /// </summary>
        private void AxisX_MouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                isDragged = true;
                var p = e.GetPosition(chartSingle);
                chartSingle.ViewXY.XAxes[0].ValueToCoord(dragValue, true);
            }
        }

        private void OnMouseLeftDownSingle(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A blank box is rewritten to "0" on screen, so the area methods always receive text; a
        /// missing control also yields "0".
        /// </summary>
        private string GetThresholdText()
        {
            if (threshold == null)
            {
                return "0";
            }

            if (string.IsNullOrWhiteSpace(threshold.Text))
            {
                threshold.Text = "0";
            }

            return threshold.Text;
        }

        private string GetSelectedAreaValue()
        {
            // Maps the list position to the mode text passed to AddArea and ClearAreas; index 0,
            // no selection (-1) and any other index give "".
            return listbox_area.SelectedIndex switch
            {
                5 => "above_min_intensity",
                4 => "above_end_point",
                3 => "above_start_point",
                2 => "shoulder_peak",
                1 => "above_baseline",
                _ => ""
            };
        }

        private int GetNextAreaBandIndex()
        {
            // Returns the band index for the next area, which equals the displayed compound's area
            // count. With no displayed compound or a configured maximum of 1 or less it returns 0,
            // so band 0 is always reused.
            if (UIManager.Instance.CurrentDisplayedCompound == null ||
                UIManager.Instance.CurrentDisplayedCompound.Areas == null)
            {
                return 0;
            }

            int configuredMaxAreaCount = CompoundData.GetConfiguredMaxAreaCount();

            if (configuredMaxAreaCount <= 1)
            {
                return 0;
            }

            int areaCount = UIManager.Instance.CurrentDisplayedCompound.Areas.Count;

            // A full compound yields -1: with a maximum of 3, two areas give index 2 and three
            // areas give -1.
            if (areaCount >= configuredMaxAreaCount)
            {
                return -1;
            }

            return areaCount;
        }

        private Band? GetNextAreaBand()
        {
            int index = GetNextAreaBandIndex();

            // Also returns null when the index passes the 20-band pool, for example a configured
            // maximum of 25 with 20 areas already set.
            if (index < 0 || index >= areaBandsSingle.Count)
            {
                return null;
            }

            return areaBandsSingle[index];
        }
        private void OnMouseDownSingle(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Left presses start a band only in a licensed session with at least one series; every
            // other press, including an unlicensed left press, falls to the else branch, where
            // only right and middle do anything.
            if (e.ChangedButton == MouseButton.Left && lisencefile)
            {
                if (chartSingle.ViewXY.PointLineSeries.Count > 0)
                {
                    //Begin, Enf update for better performance
                    /*
                    * Opening and closing data processing with the Begin, End method in a bunch has the effect of improving processing performance
                    */
                    try
                    {
                        // Get the coordinates of the mouse position with the mouse coordinates within the chart as a corporate unit
                        var p = e.GetPosition(chartSingle);

                        // Convert the position information on X axis of mouse to actual value (X axis value such as distance) with standard coordinates in chart
                        // This time, acquire actual value with the second argument InvertYAxis to the value that represents the Y axis inverted state.
                        // This is because the Y axis of the monitor has an origin in the upper left part ( upper left is the minimum value) when viewed from a two-dimensional coordinate.            
                        axisXSingle.CoordToValue((int)p.X, out var NewXValue, true);

                        // SolveYValueAtXValue on the first series gives the nearest data point, so
                        // band edges snap to sample X values rather than raw pointer positions.
                        var iterator = chartSingle.ViewXY.PointLineSeries[0].SolveYValueAtXValue(NewXValue);
                        chartSingle.BeginUpdate();
                        // Begin and end start at the same X, giving a zero-width band that
                        // OnMouseMoveSingle stretches; when the compound is full no band is
                        // returned and dragging stays off.
                        var band = GetNextAreaBand();
                        if (band is not null)
                        {
                            band.Visible = true;
                            band.ValueBegin = iterator.NearestX;
                            band.ValueEnd = iterator.NearestX;
                            dragChartSingle = true;
                        }
                        else
                        {
                            dragChartSingle = false;
                        }
                        chartSingle.EndUpdate();
                    }
                    catch
                    {
                        // Any failure in the conversion or update hides the band that would have
                        // been drawn.
                        var band = GetNextAreaBand();
                        if (band is not null)
                        {
                            band.Visible = false;
                        }
                    }
                }
            }
            else // Mouse processing when executing old screen processing
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    isDragged = true;
                    var p = e.GetPosition(chartSingle);
                    // Records the pointer's X value as the pan anchor; OnMouseMoveSingle compares
                    // later positions with it.
                    chartSingle.ViewXY.XAxes[0].CoordToValue((int)p.X, out dragValue, false);
                }
                else if (e.ChangedButton == MouseButton.Middle)
                {
                    // The middle button toggles the red cursor; its release also copies the chart
                    // to the clipboard in OnMouseUpSingle.
                    if (!cursorSingle0.Visible)
                    {
                        chartSingle.ViewXY.LineSeriesCursors.Add(cursorSingle0);
                        cursorSingle0.Visible = true;
                    }
                    else
                    {
                        cursorSingle0.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Processing at the time of mouse release for setting peak area The peak area of the mouse drag settings will be restored in the event
        /// </summary>
        private void OnMouseUpSingle(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Commits or clears areas only for a licensed left release with data; the right and
            // middle checks further down run for any release.
            if (e.ChangedButton == MouseButton.Left && lisencefile && chartSingle.ViewXY.PointLineSeries.Count > 0)
            {
                try
                {
                    // Get the coordinates of the mouse position with the mouse coordinates within the chart as a corporate unit
                    var p = e.GetPosition(chartSingle);

                    // Convert the position information on X axis of mouse to actual value (X axis value such as distance) with standard coordinates in chart
                    // This time, acquire actual value with the second argument InvertYAxis to the value that represents the the Y axis inverted state.
                    // This is because the Y axis of the monitor has an origin in the upper left part ( upper left is the minimum value) when viewed from a two-dimensional coordinate.                    
                    axisXSingle.CoordToValue((int)p.X, out var NewXValue, true);

                    var iterator = chartSingle.ViewXY.PointLineSeries[0].SolveYValueAtXValue(NewXValue);
                    //Begin, Enf update for better performance
                    /*
                    * Opening and closing data processing with the Begin, End method in a bunch has the effect of improving processing performance
                    */
                    chartSingle.BeginUpdate();
                    // No area was added since the press, so this returns the same band that the
                    // press started and the moves stretched.
                    var band = GetNextAreaBand();
                    if (band is not null)
                    {
                        // Compares the squared width with 1e-12, so any band under 1e-6 wide
                        // counts as a plain click; a click clears areas on every selected compound
                        // with the current threshold and mode and hides all bands.
                        double size_peak = (band.ValueEnd - band.ValueBegin);

                        //peak setting
                        if (size_peak * size_peak < 1e-12)
                        {
                            var reallThreshold = GetThresholdText();
                            var reallValue = GetSelectedAreaValue();
                            if (UIManager.Instance.CurrentSelectedCompounds != null)
                            {
                                foreach (var compound in UIManager.Instance.CurrentSelectedCompounds)
                                {
                                    compound.ClearAreas(reallThreshold, reallValue);
                                }
                            }
                            foreach (var chromatoBand in areaBandsSingle)
                            {
                                chromatoBand.Visible = false;
                            }
                        }
                        else
                        {
                            band.Visible = true;
                            // The end is snapped to the release point, and reversed drags are
                            // swapped so that, for example, a drag from 6.1 back to 5.4 is stored
                            // as 5.4 to 6.1.
                            band.ValueEnd = iterator.NearestX;

                            // If the mouse range is reversed, change it so that ValueStart becomes the side with the smaller value below
                            if (band.ValueEnd < band.ValueBegin)
                            {
                                var tmp = band.ValueEnd;
                                band.ValueEnd = band.ValueBegin;
                                band.ValueBegin = tmp;
                            }
                            /*
                                * Add an array to the ListView when the mouse activity is completed
                                */
                            var reallThreshold = GetThresholdText();
                            var reallValue = GetSelectedAreaValue();
                            // Every selected compound receives the same range; because
                            // GetNextAreaBandIndex counts the displayed compound's Areas, the band
                            // used for the next drag follows what AddArea leaves in that list.
                            if (UIManager.Instance.CurrentSelectedCompounds != null)
                            {
                                foreach (var compound in UIManager.Instance.CurrentSelectedCompounds)
                                {
                                    compound.AddArea(band.ValueBegin, band.ValueEnd, reallThreshold, reallValue);
                                }
                            }

                            if (UIManager.Instance.CurrentDisplayedCompound != null)
                            {
                                // Needs at least one selected sample; an empty selection throws
                                // here and the catch hides the next band.
                                UIManager.Instance.TextBox1.Text = UIManager.Instance.CurrentSelectedSamples[0].Name;
                            }
                        }
                    }
                    chartSingle.EndUpdate();
                    // Both refreshes run after EndUpdate, so the chart and compound list show the
                    // new or cleared areas.
                    UIManager.Instance.UpdateChartSingle();
                    UIManager.Instance.UpdateCompoundListParam();
                }
                catch
                {
                    var band = GetNextAreaBand();
                    if (band is not null)
                    {
                        band.Visible = false;
                    }
                }
                // Drag state ends on every left release that passed the check, whether the area
                // was stored, cleared or failed.
                dragChartSingle = false;
            }
            if (e.ChangedButton == MouseButton.Right)
            {
                isDragged = false;
            }
            // Middle release copies the chart as a full-size bitmap, independent of the copy
            // options in copyclip.
            if (e.ChangedButton == MouseButton.Middle)
            {
                TryCopyChartToClipboard(false, 1.0);
            }
        }

        private void copyclip(object sender, RoutedEventArgs e)
        {
            try
            {
                double resize_image = 1;
                int selected = numberComboBox.SelectedIndex;
                // Indexes 0 to 4 copy only, at 1.0, 0.7, 0.5, 0.3 and 0.1; indexes 5 to 8 also
                // paste into Excel, at 0.5, 0.3, 0.2 and 0.1; anything else copies at full size.
                switch (selected)
                {
                    case 0:
                        resize_image = 1.0; //original size
                        break;
                    case 1:
                        resize_image = 0.7;
                        break;
                    case 2:
                        resize_image = 0.5;
                        break;
                    case 3:
                        resize_image = 0.3;
                        break;
                    case 4:
                        resize_image = 0.1;
                        break;
                    case 5:
                        resize_image = 0.5;
                        break;
                    case 6:
                        resize_image = 0.3;
                        break;
                    case 7:
                        resize_image = 0.2;
                        break;
                    case 8:
                        resize_image = 0.1;
                        break;
                    default:
                        resize_image = 1.0;
                        break;
                }

                // Export only the chromatogram area to the clipboard.
                // Default-width peak-range bands can hide the background in a wide copied image,
                // so temporarily clear clipboard-only shading and restore it immediately afterwards.
                SetAreaBandsForClipboardCopy();

                // listbox_copy index 0 copies a bitmap that is resized before pasting; any other
                // index copies EMF, which is scaled only after it is pasted into Excel.
                if (selected < 5)
                {
                    if (listbox_copy.SelectedIndex == 0)
                    {
                        if (!TryCopyChartToClipboard(false, resize_image))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!TryCopyChartToClipboard(true, resize_image))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Stays empty when nothing is selected and becomes "none" when reading the
                    // displayed compound's comment throws.
                    string comment = "";
                    try
                    {
                        if (UIManager.Instance.CurrentSelectedCompounds.Count != 0)
                        {
                            comment = UIManager.Instance.CurrentDisplayedCompound.Comment.ToString();
                        }
                    }
                    catch
                    {
                        comment = "none";
                    }
                    if (listbox_copy.SelectedIndex == 0)
                    {
                        if (!TryCopyChartToClipboard(false, resize_image))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!TryCopyChartToClipboard(true, resize_image))
                        {
                            return;
                        }
                    }

                    Microsoft.Office.Interop.Excel.Application excelApp = null;

                    // When Excel is not running the user decides; No cancels the Excel part,
                    // although the chart is already on the clipboard.
                    if (!CheckIfExcelIsRunning())
                    {
                        // Excel is not running
                        var result = System.Windows.MessageBox.Show("Excelを起動しますか？", "確認", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);

                        if (result == MessageBoxResult.Yes)
                        {
                            // Start Excel
                            excelApp = new Microsoft.Office.Interop.Excel.Application
                            {
                                Visible = true
                            };
                            System.Windows.MessageBox.Show("新しいExcelインスタンスを作成しました。");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Excelの起動がキャンセルされました。");
                            return;
                        }
                    }
                    else
                    {
                        // Excel is running
                        try
                        {
                            // Acquisition of Excel working instance
                            excelApp = (Microsoft.Office.Interop.Excel.Application)System.Runtime.InteropServices.Marshal.GetActiveObject("Excel.Application");
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("既存のExcelインスタンスを取得できませんでした: " + ex.Message);
                            return;
                        }
                    }

                    // Get the active workbook
                    try
                    {
                        // The first workbook is read only to test access; the paste goes to
                        // ActiveWorkbook below, and a new workbook is added when none exists.
                        if (excelApp.Workbooks.Count > 0)
                        {
                            _ = excelApp.Workbooks[1];
                        }
                        else
                        {
                            // If there is no workbook, create a new workbook
                            excelApp.Workbooks.Add();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("エラーが発生しました: " + ex.Message);
                        return;
                    }

                    if (excelApp == null)
                    {
                        System.Windows.MessageBox.Show("Excelを取得できませんでした。", "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }

                    var workbook = excelApp.ActiveWorkbook;
                    if (workbook == null)
                    {
                        workbook = excelApp.Workbooks.Add();
                    }

                    // Get the active sheet
                    Microsoft.Office.Interop.Excel.Worksheet worksheet = workbook.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;

                    if (worksheet == null)
                    {
                        System.Windows.MessageBox.Show("Excelのアクティブシートを取得できませんでした。", "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }

                    // Find line when there is no value in A column
                    int targetRow = 0;

                    // Each pasted record takes four rows and puts "RT:" in column A of its second
                    // row, so rows 4, 8, 12 and so on are checked. With A4 and A8 filled and A12
                    // empty, targetRow is 2: the image goes to C11, the comment to A11 and the
                    // labels to A12 to A14. At most 200 records are counted.
                    for (int row = 0; row < 200; row++)
                    {
                        var cell = worksheet.Cells[4 * row + 4, 1];
                        if (cell.Value2 == null || cell.Value2.ToString() == string.Empty)
                        {
                            break;
                        }
                        targetRow++;
                    }

                    // Select the paste position
                    worksheet.Cells[targetRow * 4 + 3, 3].Select();

                    // The shape count before pasting is how the new image is found: if the count
                    // grew, the last shape is taken as the pasted one.
                    int shapeCountBeforePaste = worksheet.Shapes.Count;
                    bool isExcelPasteSucceeded = false;

                    try
                    {
                        // Execute paste method
                        worksheet.Paste();
                        isExcelPasteSucceeded = true;
                    }
                    catch (Exception pasteEx)
                    {
                        System.Windows.MessageBox.Show("Excelへの貼り付けに失敗しました: " + pasteEx.Message, "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }

                    // In Excel, the copied image is inserted as a regular shape, not necessarily ChartObject.
                    var shapesAfterPaste = worksheet.Shapes;
                    Microsoft.Office.Interop.Excel.Shape pastedShape = null;

                    if (isExcelPasteSucceeded && shapesAfterPaste != null && shapesAfterPaste.Count > shapeCountBeforePaste)
                    {
                        pastedShape = shapesAfterPaste.Item(shapesAfterPaste.Count);
                    }

                    // Scaling is applied here only for EMF content, since bitmaps were already
                    // resized by TryResizeClipboardImage; unlocking the aspect ratio keeps Excel
                    // from changing the height on its own when the width is set.
                    if (pastedShape != null && ClipboardContainsEnhancedMetafileSafe())
                    {
                        // Apply the image scaling only to EMF-pasted images.
                        // Normal clipboard images are resized in the WPF clipboard BitmapSource before Paste.
                        pastedShape.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoFalse;
                        pastedShape.Width = (float)(pastedShape.Width * resize_image);
                        pastedShape.Height = (float)(pastedShape.Height * resize_image);
                    }

                    try
                    {
                        // Values are rounded to the decimals typed in decimal123, so RT 5.123456
                        // with "2" becomes "5.12"; a bad number or a missing compound throws into
                        // the empty catch, leaving any cells already written.
                        worksheet.Cells[targetRow * 4 + 3, 1].Value2 = comment;
                        worksheet.Cells[targetRow * 4 + 4, 2].Value2 = Math.Round(UIManager.Instance.CurrentDisplayedCompound.RT, int.Parse(UIManager.Instance.decimal123.Text)).ToString();
                        worksheet.Cells[targetRow * 4 + 5, 2].Value2 = Math.Round(UIManager.Instance.CurrentDisplayedCompound.Maxvalue, int.Parse(UIManager.Instance.decimal123.Text)).ToString();
                        worksheet.Cells[targetRow * 4 + 6, 2].Value2 = Math.Round(UIManager.Instance.CurrentDisplayedCompound.Baseline, int.Parse(UIManager.Instance.decimal123.Text)).ToString();
                        worksheet.Cells[targetRow * 4 + 3, 2].Value2 = UIManager.Instance.CurrentDisplayedCompound.Comment2.ToString();
                        worksheet.Cells[targetRow * 4 + 4, 1].Value2 = "RT:";
                        worksheet.Cells[targetRow * 4 + 5, 1].Value2 = "Intensity:";
                        worksheet.Cells[targetRow * 4 + 6, 1].Value2 = "baseline:";
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception exMain)
            {
                System.Windows.MessageBox.Show("Copy to Clip に失敗しました: " + exMain.Message, "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the band shading is always
                // restored after a copy attempt.
                RestoreAreaBandsAfterClipboardCopy();
            }
        }

        private bool CheckIfExcelIsRunning()
        {
            try
            {
                // GetActiveObject failing with this one COM error code counts as Excel not
                // running; any other COM error is rethrown and ends in copyclip's outer catch.
                var excelApp = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
                return true;  // Excel is running
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == unchecked((int)0x800401E3))
                {
                    return false;
                }
                else
                {
                    throw; // Rethrow other exceptions
                }
            }
        }

        private Microsoft.Office.Interop.Excel.Worksheet GetOrCreateSheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName)
        {
            Microsoft.Office.Interop.Excel.Worksheet worksheet = null;

            // Confirm existing sheet
            foreach (Microsoft.Office.Interop.Excel.Worksheet ws in workbook.Worksheets)
            {
                if (ws.Name == sheetName)
                {
                    worksheet = ws;
                    break;
                }
            }

            // Create sheet if it does not exist
            if (worksheet == null)
            {
                worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets.Add();
                worksheet.Name = sheetName;
            }

            return worksheet;
        }

        // Hide the peak-range shading while the chart is copied to the clipboard
        private void SetAreaBandsForClipboardCopy()
        {
            if (areaBandsSingle == null)
            {
                return;
            }

            // Fill and border are made fully transparent for the copy; band visibility and
            // positions are left as they are.
            foreach (var band in areaBandsSingle)
            {
                if (band != null)
                {
                    band.Fill.Color = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
                    band.Fill.GradientFill = GradientFill.Linear;
                    band.BorderColor = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
                }
            }
        }

        // Restore the peak-range shading after the clipboard copy
        private void RestoreAreaBandsAfterClipboardCopy()
        {
            if (areaBandsSingle == null)
            {
                return;
            }

            // Puts back the fill values InitializeChart gives each band.
            foreach (var band in areaBandsSingle)
            {
                if (band != null)
                {
                    band.Fill.Color = System.Windows.Media.Color.FromArgb(100, 255, 255, 255);
                    band.Fill.GradientFill = GradientFill.Solid;
                }
            }
        }

        // Copy the chart to the clipboard, retrying while another application holds it
        private bool TryCopyChartToClipboard(bool asEmf, double scaleFactor)
        {
            if (chartSingle == null)
            {
                System.Windows.MessageBox.Show("コピー対象のクロマトグラムがありません。", "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return false;
            }

            Exception? lastError = null;
            // Up to three attempts with an 80 ms pause between them, so the UI thread waits at
            // most about 240 ms; a resize failure is thrown as an exception and retried the same
            // way.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    if (asEmf)
                    {
                        chartSingle.CopyToClipboardAsEmf();
                    }
                    else
                    {
                        chartSingle.CopyToClipboard();
                        if (!TryResizeClipboardImage(scaleFactor, out var resizeError))
                        {
                            throw new InvalidOperationException(resizeError ?? "クリップボード画像の縮小に失敗しました。");
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    System.Threading.Thread.Sleep(80);
                }
            }

            // After three failures the last exception's message is shown and false is returned,
            // which makes copyclip stop before any Excel work.
            string detail = lastError == null ? "不明なエラー" : lastError.Message;
            System.Windows.MessageBox.Show("クリップボードへのコピーに失敗しました。ほかのアプリがクリップボードを使用中の場合は、少し待ってから再実行してください。\n\n" + detail, "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            return false;
        }

        private static bool ClipboardContainsEnhancedMetafileSafe()
        {
            try
            {
                // Any exception while querying the clipboard is reported as no EMF, so the pasted
                // shape is left at its size.
                return System.Windows.Clipboard.ContainsData(System.Windows.DataFormats.EnhancedMetafile);
            }
            catch
            {
                return false;
            }
        }

        private void ResizeClipboardImage(double scaleFactor)
        {
            // Wrapper that shows the failure message instead of returning it.
            if (!TryResizeClipboardImage(scaleFactor, out var errorMessage))
            {
                System.Windows.MessageBox.Show(errorMessage ?? "クリップボード画像の縮小に失敗しました。", "Copy to Clip", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        // Scale the bitmap currently held in the clipboard
        private bool TryResizeClipboardImage(double scaleFactor, out string? errorMessage)
        {
            errorMessage = null;
            // Scales of 0 or less fall back to 1, and a scale within 0.0001 of 1 returns success
            // without touching the clipboard.
            if (scaleFactor <= 0)
            {
                scaleFactor = 1;
            }

            if (Math.Abs(scaleFactor - 1) < 0.0001)
            {
                return true;
            }

            try
            {
                if (!System.Windows.Clipboard.ContainsImage())
                {
                    errorMessage = "クリップボードに画像がありません。";
                    return false;
                }

                var source = System.Windows.Clipboard.GetImage();
                if (source == null)
                {
                    errorMessage = "クリップボード画像を取得できませんでした。";
                    return false;
                }

                // Scales both directions by the same factor, so an 800 x 600 image at 0.5 becomes
                // 400 x 300; freezing makes the bitmap read-only before it is written back to the
                // clipboard.
                var scaled = new System.Windows.Media.Imaging.TransformedBitmap(source, new System.Windows.Media.ScaleTransform(scaleFactor, scaleFactor));
                if (scaled.CanFreeze)
                {
                    scaled.Freeze();
                }

                System.Windows.Clipboard.SetImage(scaled);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Executed each time highlight color is changed
        /// </summary>
        private void listHeader_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the list header selects every sample through the sample view.
            UIManager.Instance.SampleView.SelectAllSamples();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = (GridViewColumnHeader)sender;
            var columnName = header.Tag.ToString();
            // Sorts by the property named in the header's Tag and only when there are at least two
            // rows; the first sort is descending and each later click flips the previous
            // direction, replacing the old sort.
            if (listViewCompound.Items.Count > 1)
            {
                ListSortDirection direction;
                if (listViewCompound.Items.SortDescriptions.Count == 0)
                {
                    direction = ListSortDirection.Descending;
                }
                else
                {
                    direction = listViewCompound.Items.SortDescriptions.Last().Direction == ListSortDirection.Descending
                    ? ListSortDirection.Ascending
                    : ListSortDirection.Descending;
                    listViewCompound.Items.SortDescriptions.Clear();
                }
                listViewCompound.Items.SortDescriptions.Add(new SortDescription(columnName, direction));
            }
        }

        private void OnMouseMoveSingle(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!dragChartMoveSingle)
            {
                if (chartSingle.ViewXY.PointLineSeries.Count > 0)
                {
                    var p = e.GetPosition(chartSingle);
                    axisXSingle.CoordToValue((int)p.X, out var NewXValue, true);
                    // The nearest data point is found before the try, so a failure here is not
                    // caught by the handler below.
                    var iterator = chartSingle.ViewXY.PointLineSeries[0].SolveYValueAtXValue(NewXValue);
                    try
                    {
                        //Begin, Enf update for better performance
                        /*
                    * Opening and closing of data processing with the Begin and End method in a bunch will improve processing performance
                    */
                        chartSingle.BeginUpdate();

                    // Index 1 is cursorSingle1; it is shown and snapped to the nearest point on
                    // every move while data exists.
                    var cursor = chartSingle.ViewXY.LineSeriesCursors[1];
                    cursor.Visible = true;
                    cursor.SnapToPoints = true;
                    cursor.ValueAtXAxis = iterator.NearestX;

                    chartSingle.EndUpdate();
                    }
                    catch
                    {
                        chartSingle.ViewXY.LineSeriesCursors[1].Visible = false;
                    }

                    System.Console.WriteLine((dragChartSingle).ToString()??"");
                    // While the left button is held and a band drag is active, the band's end
                    // follows the pointer's nearest data point.
                    if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && chartSingle.ViewXY.PointLineSeries.Count > 0)
                    {
                        try
                        {
                            chartSingle.BeginUpdate();
                            if (dragChartSingle)
                            {
                                var band = GetNextAreaBand();
                                if (band is not null)
                                {
                                    band.Visible = true;
                                    band.ValueEnd = iterator.NearestX;
                                }
                            }
                            chartSingle.EndUpdate();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Pans by shifting the range so the value under the pointer returns to dragValue: with
            // dragValue 5.0 and the pointer now at 4.8, val1 is 0.2 and both limits rise by 0.2.
            if (isDragged == true)
            {
                var p = e.GetPosition(chartSingle);
                chartSingle.ViewXY.XAxes[0].CoordToValue((int)p.X, out var NewValue,false);
                double val1 = dragValue - NewValue;
                chartSingle.ViewXY.XAxes[0].SetRange((chartSingle.ViewXY.XAxes[0].Minimum + val1), (chartSingle.ViewXY.XAxes[0].Maximum + val1));
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Select all of graph side samples in the sample list of sample list view
        /// </summary>
        private void ChkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            UIManager.Instance.SampleView.SelectAllSamples();
        }

        private void ChkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            //Release all selected samples 
            UIManager.Instance.SampleView.ClearSampleSelection();
        }

        public void CompoudView_KeyDown(object sender, KeyEventArgs e)
        {
            // Without a license every key is ignored, including the colour keys.
            if (lisencefile == false)
            {
                // ライセンスがなければ早期リターン
                return;
            }

            string repstr = "";
            double xfirst = 0;

            switch (e.Key)
            {
                // The first selected compound with a nonzero RT sets xfirst. Each unaligned
                // compound is then moved onto it: with xfirst 5.0 and RT 5.3, Alignment becomes
                // -0.3, all time bounds and areas move by -0.3 and RT becomes 5.0. Compounds with
                // a nonzero Alignment are skipped.
                case Key.A:
                    // Batch realignment of RTs (set the RT of the first compound as reference peak and keep the RT of the remaining compounds of that sample
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                        {
                            if (xfirst == 0)
                            {
                                xfirst = cd.RT;
                            }
                            if (cd.Alignment == 0 && xfirst > 0 && cd.RT != 0)
                            {
                                //Alignment 
                                //move the retention time
                                cd.Alignment = xfirst - cd.RT;
                                cd.TimeFrom = cd.TimeFrom + cd.Alignment;
                                cd.TimeTo = cd.TimeTo + cd.Alignment;
                                cd.RT_From = cd.RT_From + cd.Alignment;
                                cd.RT_To = cd.RT_To + cd.Alignment;
                                cd.ShiftAreas(cd.Alignment);
                                cd.RT = xfirst;
                            }
                        }
                    }

                    break;

                // Colour keys only set repstr; the colour is applied to the selected compounds
                // after the switch.
                case Key.B:
                    repstr = "Blue";
                    break;

                // Needs Shift; removes the newest area of each selected compound that has one and
                // recomputes its summary.
                case Key.Q:
                    /*
                    * Delete the last peak information of the active compound
                    */
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift)) break;
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                        {
                            if (cd.Areas is not null && cd.Areas.Count > 0)
                            {
                                cd.Areas.RemoveAt(cd.Areas.Count - 1);
                                cd.ApplyAreasToSummary();
                            }
                        }
                    }

                    break;
                case Key.S:
                    if (!stack_graph)
                    {
                        int i = 0;
                        if (UIManager.Instance.CurrentSelectedCompounds is not null)
                        {
                            // p is assigned from i on every step, so compounds get offsets 0,
                            // 10000, 20000 and so on in selection order.
                            double p = 0;
                            foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                            {
                                if (p < 1 * 10000 * i)
                                {
                                    // p is raised to 10000 * i for each compound, so the first
                                    // compound gets 0 and each later one sits 10000 above the
                                    // one before it.
                                    p = 1 * 10000 * i;
                                }
                                cd.Y_Alignment = p;
                                i = i + 1;
                            }
                        }
                    }
                    else
                    {
                        if (UIManager.Instance.CurrentSelectedCompounds is not null)
                        {
                            foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                            {
                                if (cd.Y_Alignment != 0)
                                {
                                    cd.Y_Alignment = -cd.Y_Alignmentt;
                                    cd.Y_Alignment = 0;
                                }
                            }
                        }
                        stack_graph = false;
                    }
                    break;
                case Key.W:
                    repstr = "White";
                    break;

                // Ends with Y_Alignment at 0 for every selected compound that had an offset, and
                // clears stack_graph.
                case Key.X:
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                        {
                            if (cd.Y_Alignment != 0)
                            {
                                cd.Y_Alignment = -cd.Y_Alignmentt;
                                cd.Y_Alignment = 0;
                            }
                        }
                    }
                    stack_graph = false;
                    break;
                case Key.Y:
                    repstr = "Yellow";
                    break;

                // Reverses Key.A for every aligned compound: with Alignment -0.3 and RT 5.0, RT
                // returns to 5.3, the bounds and areas move back by 0.3 and Alignment is reset to
                // 0.
                case Key.Z:
                    /*
                    *  Alignment of RTs and deletion of alignment setting
                    */
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                        {
                            if (cd.Alignment != 0)
                            {
                                cd.TimeFrom = cd.TimeFrom - cd.Alignment;
                                cd.TimeTo = cd.TimeTo - cd.Alignment;
                                cd.RT = cd.RT - cd.Alignment;
                                cd.RT_From = cd.RT_From - cd.Alignment;
                                cd.RT_To = cd.RT_To - cd.Alignment;
                                cd.ShiftAreas(-cd.Alignment);
                                cd.Alignment = 0;
                            }
                        }
                    }
                    break;

                case Key.O: //Change Highlight Color to Orange
                    repstr = "Orange";
                    break;

                case Key.P: //Change Highlight Color to Purple
                    repstr = "Purple";
                    break;

                case Key.G: //Change Highlight Color to Green
                    repstr = "Green";
                    break;

                case Key.R: // Change Highlight Color to Red
                    repstr = "Red";
                    break;

                // Because even when Ctrl key + C is pressed,it calls ListView.KeyDown so that it copies the compound data
                // (Prevent Ctrl + C)
                case Key.C:
                case Key.V:
                case Key.U:
                    return; 

                default:
                    // Unlisted keys return here as well, so neither refresh runs for them.
                    return;
            }

            // Keys that leave repstr empty (A, Q, S, X, Z) change no colours but still reach the
            // two refreshes below.
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null && repstr != "")
                    {
                        cd.Chromato_color = repstr;
                    }
                }
            }

            // Enforce refresh of chromatogram graph
            UIManager.Instance.UpdateChartSingle();

            // List view refresh  
            UIManager.Instance.UpdateCompoundListParam();
        }

        // Function to lock input into decimal in the case of single peak setting
        private void textBoxPrice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains neither a digit nor a dot; pasting is blocked
            // separately in textBoxPrice_PreviewExecuted.
            e.Handled = !new Regex(@"[0-9.]").IsMatch(e.Text);
        }

        private void textBoxPrice_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancels the Paste command before it runs, so only typed input reaches the box.
            if (e.Command == ApplicationCommands.Paste)
                e.Handled = true;
        }

        //--Start Sample List Ver1.50 Addition processing

        /// <summary>
        /// Button function to change the color of highlight selected in the chromatogram graph to red
        /// </summary>
        private void Button_Click_Red(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of selected compound to red
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same colour string as Key.R in CompoudView_KeyDown, but this button has no
                // license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Red";
                    }
                }
            }
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();

            // List view refresh   
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Button function to change highlight color selected in chromatogram graph to white
        /// </summary>
        private void Button_Click_White(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of compound being selected to white
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.W, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "White";
                    }
                }
            }
            //--Start Ver1.50S Change display chromato graph status
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();
            //--End Ver1.50 Change display chromato graph status

            // List view refresh    
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Button function to change the color of the highlight being selected in the chromatogram graph to green
        /// </summary>
        private void Button_Click_Green(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of selected compound to green
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.G, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Green";
                    }
                }
            }
            //--Start Ver1.50S Change display chromato graph status
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();
            //--End Ver1.50 Change display chromato graph status

            // List view refresh    
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Button function to change the color of the highlight selected in the chromatogram graph to blue
        /// </summary>
        private void Button_Click_Blue(object sender, RoutedEventArgs e)
        {
            // Change highlight color of selected compound to blue
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.B, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Blue";
                    }
                }
            }
            //--Start Ver1.50S Change display chromato graph status
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();
            //--End Ver1.50 Change display chromato graph status

            // List view refresh  
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Button function to change the color of the highlight selected in the chromatogram graph purple
        /// </summary>
        private void Button_Click_Purple(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of selected compound to purple
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.P, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Purple";
                    }
                }
            }
            //--Start Ver1.50S Change display chromato graph status
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();
            //--End Ver1.50 Change display chromato graph status

            // List view refresh
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Button function to change the highlight color selected in the chromatogram graph to yellow
        /// </summary>
        private void Button_Click_Yellow(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of compound being selected to Yellow
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.Y, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Yellow";
                    }
                }
            }
            //--Start Ver1.50S Change display chromato graph status
            //Update chart graph
            UIManager.Instance.UpdateChartSingle();
            //--End Ver1.50 Change display chromato graph status

            //List view refresh   
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// The button function to change the highlight color selected in the chromatogram graph to orange
        /// </summary>
        private void Button_Click_Orange(object sender, RoutedEventArgs e)
        {
            // Change the highlight color of selected compound to orange
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same as Key.O, without the license check.
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (UIManager.Instance.CurrentSelectedCompounds is not null)
                    {
                        cd.Chromato_color = "Orange";
                    }
                }
            }
            //Update chart graph
            UIManager.Instance.UpdateChartSingle();

            //List view refresh
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// Alignment of chromatogram graph function
        /// </summary>
        private void Button_Click_Alignment(object sender, RoutedEventArgs e)
        {
            // Batch realignment of RTs (set the RT of the first compound as reference peak and keep the RT of the remaining compounds of that sample
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                // Same alignment as Key.A but without the license check; xfirst starts at 0 on
                // every click, so the reference is always taken from the current selection.
                double xfirst = 0;
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (xfirst == 0)
                    {
                        xfirst = cd.RT;
                    }
                    if (cd.Alignment == 0 && xfirst > 0 && cd.RT != 0)
                    {
                        //Alignment 
                        //Move the retention time
                        cd.Alignment = xfirst - cd.RT;
                        cd.TimeFrom = cd.TimeFrom + cd.Alignment;
                        cd.TimeTo = cd.TimeTo + cd.Alignment;
                        cd.RT_From = cd.RT_From + cd.Alignment;
                        cd.RT_To = cd.RT_To + cd.Alignment;
                        cd.ShiftAreas(cd.Alignment);
                        cd.RT = xfirst;
                    }
                }
            }
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();

            // List view refresh
            UIManager.Instance.UpdateCompoundListParam();

            // End Ver1.50 Addition Sample List processing
        }

        /// <summary>
        ////Function to release the alignment of chromatogram graph
        /// </summary>
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            // Same reversal as Key.Z, without the license check; compounds with Alignment 0 are
            // left untouched.
            if (UIManager.Instance.CurrentSelectedCompounds is not null)
            {
                foreach (var cd in UIManager.Instance.CurrentSelectedCompounds)
                {
                    if (cd.Alignment != 0)
                    {
                        cd.TimeFrom = cd.TimeFrom - cd.Alignment;
                        cd.TimeTo = cd.TimeTo - cd.Alignment;
                        cd.RT = cd.RT - cd.Alignment;
                        cd.RT_From = cd.RT_From - cd.Alignment;
                        cd.RT_To = cd.RT_To - cd.Alignment;
                        cd.ShiftAreas(-cd.Alignment);
                        cd.Alignment = 0;
                    }
                }
            }
            // Update chart graph
            UIManager.Instance.UpdateChartSingle();

            // List view refresh
            UIManager.Instance.UpdateCompoundListParam();
        }

        /// <summary>
        /// /chromatogram black and white reversal function
        /// </summary>
        private void Button_Click_color(object sender, RoutedEventArgs e)
        {

            // Set the chromatogram cursor to off temporarily
            UIManager.Instance.ChartSingle.ViewXY.LineSeriesCursors[0].Visible = false;
            UIManager.Instance.ChartSingle.ViewXY.LineSeriesCursors[1].Visible = false;

            // Cycles the graph background through three states: dark gray (64, 64, 64) goes to
            // white, white goes to black, and any other colour, black included, goes back to dark
            // gray. Both cursors are hidden first; cursor index 1 reappears on the next mouse
            // move.
            if (UIManager.Instance.ChartSingle.ViewXY.GraphBackground.Color == System.Windows.Media.Color.FromArgb(255, 64, 64, 64))
            {// white and black reversed
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.Color = System.Windows.Media.Colors.White;
                UIManager.Instance.ChartSingle.ChartBackground.GradientFill = GradientFill.Linear;
                UIManager.Instance.ChartSingle.ChartBackground.Color = System.Windows.Media.Colors.White;
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.GradientFill = GradientFill.Linear;
                UIManager.Instance.ChartSingle.ViewXY.XAxes[0].LabelsColor = System.Windows.Media.Colors.Black;
                UIManager.Instance.ChartSingle.ViewXY.YAxes[0].LabelsColor = System.Windows.Media.Colors.Black;
            }
            else if (UIManager.Instance.ChartSingle.ViewXY.GraphBackground.Color == System.Windows.Media.Colors.White)
            {
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.Color = System.Windows.Media.Colors.Black;
                UIManager.Instance.ChartSingle.ChartBackground.GradientFill = GradientFill.Cylindrical;
                UIManager.Instance.ChartSingle.ChartBackground.Color = System.Windows.Media.Color.FromArgb(255, 128, 128, 128);
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.GradientFill = GradientFill.Solid;
                UIManager.Instance.ChartSingle.ViewXY.XAxes[0].LabelsColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                UIManager.Instance.ChartSingle.ViewXY.YAxes[0].LabelsColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                UIManager.Instance.ChartSingle.ViewXY.YAxes[0].MajorDivTickStyle.Color = System.Windows.Media.Color.FromArgb(255, 55, 255, 255);
            }
            else
            {
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.Color = System.Windows.Media.Color.FromArgb(255, 64, 64, 64);
                UIManager.Instance.ChartSingle.ChartBackground.GradientFill = GradientFill.Cylindrical;
                UIManager.Instance.ChartSingle.ChartBackground.Color = System.Windows.Media.Color.FromArgb(255, 128, 128, 128);
                UIManager.Instance.ChartSingle.ViewXY.GraphBackground.GradientFill = GradientFill.Solid;
                UIManager.Instance.ChartSingle.ViewXY.XAxes[0].LabelsColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                UIManager.Instance.ChartSingle.ViewXY.YAxes[0].LabelsColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                UIManager.Instance.ChartSingle.ViewXY.YAxes[0].MajorDivTickStyle.Color = System.Windows.Media.Color.FromArgb(255, 55, 255, 255);
            }
            UIManager.Instance.UpdateChartSingle();
        }

        /// <summary>
        /// display x axis offset, refresh display area
        /// </summary>
        //--Start Ver1.51.4 New feature addition : Offset function added to display area of chromatogram
        private void DisplayOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Does nothing until the constructor has handed chartSingle to UIManager; after that
            // every text change redraws the chart.
            if (UIManager.Instance.ChartSingle == null) return;
            UIManager.Instance.UpdateChartSingle();
        }
        //--End Ver1.51.4 New feature addition
    }
}
