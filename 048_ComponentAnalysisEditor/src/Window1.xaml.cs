/*
 * Backs a settings window that fills its controls from license.txt and config.txt in the
 * application folder and writes config.txt back on Save. Loading matches each key with loose,
 * case-insensitive patterns and clamps or maps values into their allowed ranges. It then pushes
 * them through SafeSet helpers that swallow their own exceptions. Save first validates every
 * control strictly, then upserts one line per key into the existing file text, so other lines and
 * the detected newline style are kept. It then reloads AppConfig and trims peak areas already
 * loaded. The ONNX folder and XIC sheet paths are resolved to absolute paths for dialogs and
 * existence checks, but shown and saved relative to the application folder.
 */
using System;
using System.Windows;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Globalization;
using MessageBox = System.Windows.MessageBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace ComponentAnalysisEditor
{
    public partial class Window1 : Window
    {
        /// <summary>
        /// Both file names are joined to AppDomain.CurrentDomain.BaseDirectory, so license and
        /// config are read from beside the executable rather than from the working directory.
        /// </summary>
        private const string LicenseFileName = "license.txt";
        private const string ConfigFileName  = "config.txt";
        /// <summary>
        /// Defaults are used when config.txt is missing, a key is absent or unparsable, or loading
        /// throws; they are also the fallback results of the Parse*FromText helpers. Mode value 0
        /// stands for min, Both and Same respectively.
        /// </summary>
        private const int DefaultAreaUnitBase = 0;
        private const int DefaultLegendMode = 0;
        private const int DefaultDataCursorMode = 0;
        /// <summary>
        /// Percent value that SafeSetAreaFillOpacity looks up among the opacity combo's item texts.
        /// </summary>
        private const int DefaultAreaFillOpacity = 30;
        private const int DefaultMaxPeakCount = 1;
        /// <summary>
        /// AI training defaults, each inside the range LoadConfig clamps to and Button_Click
        /// validates, e.g. epochs 600 within 1..100000 and target length 2048 within 128..65536;
        /// DefaultAiUseStepLr 1 means the checkbox starts checked.
        /// </summary>
        private const int DefaultAiTrainEpochs = 600;
        private const int DefaultAiTrainBatchSize = 8;
        private const int DefaultAiTargetLength = 2048;
        private const double DefaultAiLearningRate = 0.001;
        private const int DefaultAiUseStepLr = 1;
        private const int DefaultAiStepSize = 200;
        private const double DefaultAiGamma = 0.3;
        /// <summary>
        /// Only proposed as the initial file name in the New sheet dialog; the configured default
        /// sheet location comes from AppConfig.GetDefaultXicSheetPath.
        /// </summary>
        private const string DefaultXicSheetFileName = "XIC_MPST000148.csv";
        /// <summary>
        /// Header row that CreateXicSheetTemplate writes, followed by a newline, as the entire
        /// content of a new sheet.
        /// </summary>
        private const string XicSheetTemplate = "Target Name,Polarity,Mz,ppm,Start,End,MzRef,Mz2,RT";
        public Window1()
        {
            InitializeComponent();
            // Loading waits for the Loaded event, so the controls created by InitializeComponent
            // exist before any text or selection is set.
            this.Loaded += Window1_Loaded;
        }

        private void Window1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // License first, then config; each method catches its own errors and resets its
                // own controls, so this outer catch only handles what escapes both.
                LoadLicense();
                LoadConfig();
            }
            catch (System.Exception ex)
            {
                // Fallback resets the license boxes and every setting control to its default, the
                // same set LoadConfig applies when config.txt is absent.
                MessageBox.Show("初期化中にエラー: " + ex.Message);
                serialBox.Text = "";
                passcodeBox.Text = "";
                SafeSetAreaUnitBase(DefaultAreaUnitBase);
                SafeSetLegendMode(DefaultLegendMode);
                SafeSetDataCursorMode(DefaultDataCursorMode);
                SafeSetAreaFillOpacity(DefaultAreaFillOpacity);
                SafeSetMaxPeakCount(DefaultMaxPeakCount);
                SafeSetAiTrainingValues(DefaultAiTrainEpochs,
                                        DefaultAiTrainBatchSize,
                                        DefaultAiTargetLength,
                                        DefaultAiLearningRate,
                                        DefaultAiUseStepLr,
                                        DefaultAiStepSize,
                                        DefaultAiGamma);
                SafeSetAiOnnxDirectory(AppConfig.GetDefaultAiOnnxDirectory());
                SafeSetXicSheetPath(AppConfig.GetDefaultXicSheetPath());
            }
        }

        // ------------------------------------------------------------------
        // license.txt 読み込み
        // ------------------------------------------------------------------
        private void LoadLicense()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicenseFileName);
                // A missing license file is not reported; both boxes are simply cleared.
                if (!File.Exists(path))
                {
                    serialBox.Text = "";
                    passcodeBox.Text = "";
                    return;
                }

                string text = File.ReadAllText(path, Encoding.UTF8);

                // Expects a line like "serial: ABC123" with any case of the key. The value must be
                // one run of non-space characters up to the line end, so "serial: AB CD" does not
                // match and leaves the box empty.
                Match serialMatch = Regex.Match(
                    text,
                    @"(?im)^\s*serial\s*:\s*(\S+)\s*$",
                    RegexOptions.Multiline
                );
                // Unlike serial, the passcode may contain spaces: the lazy group before \s*$ keeps
                // inner spaces and drops trailing ones, so "Passcode:  a b  " gives "a b". For
                // both keys only the first matching line counts.
                Match passcodeMatch = Regex.Match(
                    text,
                    @"(?im)^\s*passcode\s*:\s*(.+?)\s*$",
                    RegexOptions.Multiline
                );

                serialBox.Text   = serialMatch.Success   ? serialMatch.Groups[1].Value.Trim() : "";
                passcodeBox.Text = passcodeMatch.Success ? passcodeMatch.Groups[1].Value.Trim() : "";
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("license.txt の読み込みエラー: " + ex.Message);
                serialBox.Text = "";
                passcodeBox.Text = "";
            }
        }

        // ------------------------------------------------------------------
        // config.txt 読み込み
        // 例:
        // area_unit_base: 0        ... 0 = min, 1 = sec
        // legend_mode: 0           ... 0 = Both, 1 = Sample, 2 = Compound
        // ------------------------------------------------------------------
        private void LoadConfig()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
                // With no config file, every control gets its default and nothing is read; the
                // file is created only when Save is pressed.
                if (!File.Exists(path))
                {
                    SafeSetAreaUnitBase(DefaultAreaUnitBase);
                    SafeSetLegendMode(DefaultLegendMode);
                    SafeSetDataCursorMode(DefaultDataCursorMode);
                    SafeSetAreaFillOpacity(DefaultAreaFillOpacity);
                    SafeSetMaxPeakCount(DefaultMaxPeakCount);
                    SafeSetAiTrainingValues(DefaultAiTrainEpochs,
                                            DefaultAiTrainBatchSize,
                                            DefaultAiTargetLength,
                                            DefaultAiLearningRate,
                                            DefaultAiUseStepLr,
                                            DefaultAiStepSize,
                                            DefaultAiGamma);
                    SafeSetAiOnnxDirectory(AppConfig.GetDefaultAiOnnxDirectory());
                    SafeSetXicSheetPath(AppConfig.GetDefaultXicSheetPath());
                    return;
                }

                // Each key is searched in the whole text on its own, so line order does not
                // matter, unknown lines are ignored and, for a repeated key, the first occurrence
                // wins.
                string text = File.ReadAllText(path, Encoding.UTF8);

                // area_unit_base を読む（0=min, 1=sec とみなす）
                Match m = Regex.Match(
                    text,
                    @"(?im)^\s*area[\s_]*unit[\s_]*base\s*:\s*(.+?)\s*$",
                    RegexOptions.Multiline
                );

                // Key spelling is loose: "area unit base", "AreaUnitBase" and "area_unit_base" all
                // match because of [\s_]* and case-insensitivity.
                int aub = DefaultAreaUnitBase;
                if (m.Success)
                {
                    string raw = m.Groups[1].Value.Trim();
                    aub = ParseAreaUnitBaseFromText(raw);
                }

                // legend_mode を読む（0=Both, 1=Sample, 2=Compound とみなす）
                Match mLegend = Regex.Match(
                    text,
                    @"(?im)^\s*legend[\s_]*(mode)?\s*:\s*(.+?)\s*$",
                    RegexOptions.Multiline
                );

                // The optional "(mode)" is capture group 1, so the value sits in group 2; a bare
                // "legend: sample" line also matches.
                int legendMode = DefaultLegendMode;
                if (mLegend.Success)
                {
                    string raw = mLegend.Groups[2].Value.Trim();
                    legendMode = ParseLegendModeFromText(raw);
                }

                Match mCursor = Regex.Match(
                    text,
                    @"(?im)^\s*data[\s_]*cursor[\s_]*(mode)?\s*:\s*(.+?)\s*$",
                    RegexOptions.Multiline
                );

                // Same layout as legend: "data cursor:" and "data_cursor_mode:" both match, and
                // group 2 holds the value.
                int dataCursorMode = DefaultDataCursorMode;
                if (mCursor.Success)
                {
                    string raw = mCursor.Groups[2].Value.Trim();
                    dataCursorMode = ParseDataCursorModeFromText(raw);
                }

                // Numeric keys go through ReadConfigInt, which clamps rather than rejects:
                // "area_fill_opacity: 150" loads as 100, while "30%" fails the digits-only pattern
                // and loads as the default 30.
                int areaFillOpacity = ReadConfigInt(
                    text,
                    @"area[\s_]*fill[\s_]*opacity",
                    DefaultAreaFillOpacity,
                    0,
                    100);

                // Three key spellings are accepted for the peak limit; Save writes max_peak_count,
                // which the first alternative matches on the next load.
                int maxPeakCount = ReadConfigInt(
                    text,
                    @"(?:max[\s_]*peak[\s_]*count|max[\s_]*peaks[\s_]*per[\s_]*chrom(?:atogram)?|max[\s_]*area[\s_]*count)",
                    DefaultMaxPeakCount,
                    1,
                    20);

                int aiTrainEpochs = ReadConfigInt(
                    text,
                    @"ai[\s_]*train[\s_]*epochs",
                    DefaultAiTrainEpochs,
                    1,
                    100000);

                int aiTrainBatchSize = ReadConfigInt(
                    text,
                    @"ai[\s_]*train[\s_]*batch[\s_]*size",
                    DefaultAiTrainBatchSize,
                    1,
                    1024);

                int aiTargetLength = ReadConfigInt(
                    text,
                    @"ai[\s_]*target[\s_]*len(gth)?",
                    DefaultAiTargetLength,
                    128,
                    65536);

                // Doubles accept forms like 0.001, 1e-3 or 5E-4 but need a leading digit, so
                // ".001" yields the default 0.001, and 0 is clamped up to 1e-8.
                double aiLearningRate = ReadConfigDouble(
                    text,
                    @"ai[\s_]*learning[\s_]*rate",
                    DefaultAiLearningRate,
                    0.00000001,
                    10.0);

                // Clamped to 0..1, so 5 loads as 1 (checked) and -3 as 0.
                int aiUseStepLr = ReadConfigInt(
                    text,
                    @"ai[\s_]*use[\s_]*steplr",
                    DefaultAiUseStepLr,
                    0,
                    1);

                int aiStepSize = ReadConfigInt(
                    text,
                    @"ai[\s_]*step[\s_]*size",
                    DefaultAiStepSize,
                    1,
                    100000);

                double aiGamma = ReadConfigDouble(
                    text,
                    @"ai[\s_]*gamma",
                    DefaultAiGamma,
                    0.00000001,
                    10.0);

                // Path values are returned raw with outer quotes stripped; an empty or absent
                // value becomes "" and is turned into the AppConfig default inside
                // SafeSetAiOnnxDirectory.
                string aiOnnxDirectory = ReadConfigString(
                    text,
                    @"ai[\s_]*onnx[\s_]*(directory|folder|dir)",
                    "");

                // Matches scan_xic_sheet (the key Save writes), xic_sheet_path, or
                // xic_target_sheet/csv/file; "" again means the default sheet.
                string xicSheetPath = ReadConfigString(
                    text,
                    @"(?:scan[\s_]*xic[\s_]*sheet|xic[\s_]*sheet[\s_]*path|xic[\s_]*target[\s_]*(sheet|csv|file))",
                    "");

                // Controls are only touched after every value is parsed, so an exception during
                // parsing leaves them for the catch block to reset.
                SafeSetAreaUnitBase(aub);
                SafeSetLegendMode(legendMode);
                SafeSetDataCursorMode(dataCursorMode);
                SafeSetAreaFillOpacity(areaFillOpacity);
                SafeSetMaxPeakCount(maxPeakCount);
                SafeSetAiTrainingValues(aiTrainEpochs,
                                        aiTrainBatchSize,
                                        aiTargetLength,
                                        aiLearningRate,
                                        aiUseStepLr,
                                        aiStepSize,
                                        aiGamma);
                SafeSetAiOnnxDirectory(aiOnnxDirectory);
                SafeSetXicSheetPath(xicSheetPath);
            }
            catch (System.Exception ex)
            {
                // Any failure while reading or parsing, such as a locked file, shows a message and
                // applies all defaults instead of partial values.
                MessageBox.Show("config.txt の読み込みエラー: " + ex.Message);
                SafeSetAreaUnitBase(DefaultAreaUnitBase);
                SafeSetLegendMode(DefaultLegendMode);
                SafeSetDataCursorMode(DefaultDataCursorMode);
                SafeSetAreaFillOpacity(DefaultAreaFillOpacity);
                SafeSetMaxPeakCount(DefaultMaxPeakCount);
                SafeSetAiTrainingValues(DefaultAiTrainEpochs,
                                        DefaultAiTrainBatchSize,
                                        DefaultAiTargetLength,
                                        DefaultAiLearningRate,
                                        DefaultAiUseStepLr,
                                        DefaultAiStepSize,
                                        DefaultAiGamma);
                SafeSetAiOnnxDirectory(AppConfig.GetDefaultAiOnnxDirectory());
                SafeSetXicSheetPath(AppConfig.GetDefaultXicSheetPath());
            }
        }

        /// <summary>
        /// Maps a config value to the area unit index. Numbers other than 1 fall back to 0, and
        /// words match by prefix: "2" gives 0, "seconds" gives 1, "Minutes" gives 0, "hours" gives
        /// 0.
        /// </summary>
        private static int ParseAreaUnitBaseFromText(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return DefaultAreaUnitBase;

            int v;
            // The assignment stores the trimmed text back in s, which the word checks below then
            // use.
            if (int.TryParse(s = s.Trim(), out v))
            {
                return (v == 1) ? 1 : DefaultAreaUnitBase;
            }

            string t = s.Trim().ToLowerInvariant();
            if (t.StartsWith("sec")) return 1;
            if (t.StartsWith("min")) return DefaultAreaUnitBase;

            // 不明な値は min にフォールバック
            return 0;
        }

        /// <summary>
        /// Numbers 0..2 pass through and other numbers give 0. Words map by prefix: "Compounds"
        /// gives 2 and "sample only" gives 1, while "-1" and "x" give 0.
        /// </summary>
        private static int ParseLegendModeFromText(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return DefaultLegendMode;

            int v;
            if (int.TryParse(s.Trim(), out v))
            {
                if (v < 0 || v > 2) return DefaultLegendMode;
                return v;
            }

            string t = s.Trim().ToLowerInvariant();
            if (t.StartsWith("both")) return DefaultLegendMode;
            if (t.StartsWith("sample")) return 1;
            if (t.StartsWith("compound")) return 2;

            // 不明な値は Both にフォールバック
            return DefaultLegendMode;
        }

        /// <summary>
        /// Same scheme as legend mode, except that prefix "same" is read as 0 alongside "both".
        /// </summary>
        private static int ParseDataCursorModeFromText(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return DefaultDataCursorMode;

            int v;
            if (int.TryParse(s.Trim(), out v))
            {
                if (v < 0 || v > 2) return DefaultDataCursorMode;
                return v;
            }

            string t = s.Trim().ToLowerInvariant();
            if (t.StartsWith("same")) return DefaultDataCursorMode;
            if (t.StartsWith("both")) return DefaultDataCursorMode;
            if (t.StartsWith("sample")) return 1;
            if (t.StartsWith("compound")) return 2;

            return DefaultDataCursorMode;
        }

        // UI へのセット（ComboBox のバリエーションを吸収）
        private void SafeSetAreaUnitBase(int idx)
        {
            try
            {
                // Each setter null-checks its control, so it can run even when a named control is
                // absent.
                if (AreabaseunitCombo != null)
                {
                    // 0 = min, 1 = sec に対応
                    AreabaseunitCombo.SelectedIndex = (idx == 1) ? 1 : DefaultAreaUnitBase;
                }
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        private void SafeSetLegendMode(int idx)
        {
            try
            {
                if (LegendModeCombo != null)
                {
                    // 0 = Both, 1 = Sample, 2 = Compound に対応
                    if (idx < 0 || idx > 2) idx = DefaultLegendMode;
                    LegendModeCombo.SelectedIndex = idx;
                }
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        private void SafeSetDataCursorMode(int idx)
        {
            try
            {
                if (DataCursorModeCombo != null)
                {
                    // 0 = Same, 1 = Sample, 2 = Compound に対応
                    if (idx < 0 || idx > 2) idx = DefaultDataCursorMode;
                    DataCursorModeCombo.SelectedIndex = idx;
                }
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        /// <summary>
        /// Picks the item whose text parses to the clamped percent, so items "30%", "30" or " 30 %
        /// " all match 30. Items that are not ComboBoxItem, or whose content is not a string, parse
        /// to -1 and never match.
        /// </summary>
        private void SafeSetAreaFillOpacity(int opacity)
        {
            try
            {
                if (AreaFillOpacityCombo == null) return;

                if (opacity < 0) opacity = 0;
                if (opacity > 100) opacity = 100;

                for (int i = 0; i < AreaFillOpacityCombo.Items.Count; i++)
                {
                    ComboBoxItem item = AreaFillOpacityCombo.Items[i] as ComboBoxItem;
                    if (ParsePercentText(item == null ? null : item.Content as string, -1) == opacity)
                    {
                        AreaFillOpacityCombo.SelectedIndex = i;
                        return;
                    }
                }

                // When no item holds the value, e.g. 35 from config, the fourth item (index 3) is
                // selected.
                AreaFillOpacityCombo.SelectedIndex = 3;
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        /// <summary>
        /// Clamps to 1..20 and uses count-1 as the index, e.g. 5 selects index 4, so item i is
        /// taken to hold value i+1; 0 selects index 0 and 25 selects index 19.
        /// </summary>
        private void SafeSetMaxPeakCount(int count)
        {
            try
            {
                if (MaxPeakCountCombo == null) return;

                if (count < 1) count = 1;
                if (count > 20) count = 20;

                MaxPeakCountCombo.SelectedIndex = count - 1;
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        /// <summary>
        /// Numbers are written with invariant culture, so a decimal value always shows '.' as its
        /// separator; ReadTextBoxDouble tries invariant parsing first when saving.
        /// </summary>
        private void SafeSetAiTrainingValues(int epochs,
                                             int batchSize,
                                             int targetLength,
                                             double learningRate,
                                             int useStepLr,
                                             int stepSize,
                                             double gamma)
        {
            try
            {
                if (AiTrainEpochsBox != null)
                    AiTrainEpochsBox.Text = epochs.ToString(CultureInfo.InvariantCulture);

                if (AiTrainBatchSizeBox != null)
                    AiTrainBatchSizeBox.Text = batchSize.ToString(CultureInfo.InvariantCulture);

                if (AiTargetLengthBox != null)
                    AiTargetLengthBox.Text = targetLength.ToString(CultureInfo.InvariantCulture);

                // "G" prints 0.001 as "0.001" and 1e-8 as "1E-08"; Save copies this form to
                // config.txt, and ReadConfigDouble's pattern accepts both on the next load.
                if (AiLearningRateBox != null)
                    AiLearningRateBox.Text = learningRate.ToString("G", CultureInfo.InvariantCulture);

                // Any nonzero flag checks the box; Save writes it back as 1 or 0.
                if (AiUseStepLrCheck != null)
                    AiUseStepLrCheck.IsChecked = (useStepLr != 0);

                if (AiStepSizeBox != null)
                    AiStepSizeBox.Text = stepSize.ToString(CultureInfo.InvariantCulture);

                if (AiGammaBox != null)
                    AiGammaBox.Text = gamma.ToString("G", CultureInfo.InvariantCulture);
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        /// <summary>
        /// Shows the folder in its config form: the default ONNX directory appears as the literal
        /// "onnx", and other folders appear relative to the application folder where possible, e.g.
        /// C:\App\models shows as "models" for an app in C:\App.
        /// </summary>
        private void SafeSetAiOnnxDirectory(string directory)
        {
            try
            {
                if (AiOnnxDirectoryBox != null)
                    AiOnnxDirectoryBox.Text = ToConfigDisplayPath(
                        ResolveAiOnnxDirectoryForDisplay(directory),
                        AppConfig.GetDefaultAiOnnxDirectory(),
                        "onnx",
                        true);
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        /// <summary>
        /// Same display rule for the sheet, except that the default shows as its own relative form,
        /// computed from AppConfig's default path, instead of a fixed literal.
        /// </summary>
        private void SafeSetXicSheetPath(string path)
        {
            try
            {
                if (XicSheetPathBox != null)
                {
                    string defaultPath = AppConfig.GetDefaultXicSheetPath();
                    XicSheetPathBox.Text = ToConfigDisplayPath(
                        ResolveXicSheetPathForDisplay(path),
                        defaultPath,
                        MakeRelativePathFromApplicationBase(defaultPath),
                        false);
                }
            }
            catch
            {
                // 失敗しても他のロジックは継続させる
            }
        }

        // ------------------------------------------------------------------
        // Save
        // ------------------------------------------------------------------
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every control is read and validated before anything is written. A Read* helper
            // throws InvalidOperationException with the field label, the catch shows it, and
            // config.txt stays untouched.
            try
            {
                // Anything other than index 1, including no selection, is stored as 0 (min).
                int aub = (AreabaseunitCombo != null && AreabaseunitCombo.SelectedIndex == 1)
                    ? 1 // sec
                    : DefaultAreaUnitBase; // min

                // SelectedIndex is saved as is; -1 (no selection) is written and on the next load
                // mapped back to 0 by ParseLegendModeFromText or ParseDataCursorModeFromText.
                int legendMode = (LegendModeCombo != null) ? LegendModeCombo.SelectedIndex : DefaultLegendMode;
                int dataCursorMode = (DataCursorModeCombo != null) ? DataCursorModeCombo.SelectedIndex : DefaultDataCursorMode;
                int areaFillOpacity = ReadComboPercent(
                    AreaFillOpacityCombo,
                    "Area fill opacity",
                    0,
                    100);
                int maxPeakCount = ReadComboInt(
                    MaxPeakCountCombo,
                    "Max peaks / chromatogram",
                    1,
                    20);

                // Unlike loading, which clamps, out-of-range text is rejected here: epochs "0"
                // aborts the save with "AI training Epochs must be from 1 to 100000.".
                int aiTrainEpochs = ReadTextBoxInt(
                    AiTrainEpochsBox.Text,
                    "AI training Epochs",
                    1,
                    100000);
                int aiTrainBatchSize = ReadTextBoxInt(
                    AiTrainBatchSizeBox.Text,
                    "AI training Batch size",
                    1,
                    1024);
                int aiTargetLength = ReadTextBoxInt(
                    AiTargetLengthBox.Text,
                    "AI training Target length",
                    128,
                    65536);
                double aiLearningRate = ReadTextBoxDouble(
                    AiLearningRateBox.Text,
                    "AI training Learning rate",
                    0.00000001,
                    10.0);
                int aiUseStepLr = (AiUseStepLrCheck != null && AiUseStepLrCheck.IsChecked == true) ? 1 : 0;
                int aiStepSize = ReadTextBoxInt(
                    AiStepSizeBox.Text,
                    "AI training Step size",
                    1,
                    100000);
                double aiGamma = ReadTextBoxDouble(
                    AiGammaBox.Text,
                    "AI training Gamma",
                    0.00000001,
                    10.0);
                // The box text is resolved to an absolute path and then converted back to its
                // config form: "onnx" for the default, otherwise a path relative to the
                // application folder.
                string aiOnnxDirectory = GetAiOnnxConfigValueForSave(
                    ResolveAiOnnxDirectoryForDisplay(
                        AiOnnxDirectoryBox == null ? "" : AiOnnxDirectoryBox.Text));
                string xicSheetPath = GetXicSheetConfigValueForSave(
                    ResolveXicSheetPathForDisplay(
                        XicSheetPathBox == null ? "" : XicSheetPathBox.Text));

                string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);

                // The existing text is kept, so each upsert below replaces only its own line and
                // leaves comments and unknown keys alone; with no file, every key is appended to
                // an empty string.
                string original = File.Exists(configPath)
                                  ? File.ReadAllText(configPath, Encoding.UTF8)
                                  : "";

                // 元テキストの改行を真似るために、元の改行コードを検出（既存の機能を踏襲）
                string newline = DetectNewline(original) ?? Environment.NewLine;

                // まずは area unit base 行を置換
                string replaced = UpsertAreaUnitBaseLine(original, aub, newline);

                // 次に legend_mode 行を置換
                replaced = UpsertLegendModeLine(replaced, legendMode, newline);
                // Each upsert works on the previous result, so keys missing from the file are
                // appended at the end in the order of these calls.
                replaced = UpsertDataCursorModeLine(replaced, dataCursorMode, newline);
                // Keys are written in underscore form. UpsertSimpleConfigLine searches with each
                // '_' widened to [\s_]*, so an existing "AI train epochs:" line is found and
                // rewritten as "ai_train_epochs: 600".
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "area_fill_opacity",
                    areaFillOpacity.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "max_peak_count",
                    maxPeakCount.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_train_epochs",
                    aiTrainEpochs.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_train_batch_size",
                    aiTrainBatchSize.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_target_length",
                    aiTargetLength.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_learning_rate",
                    aiLearningRate.ToString("G", CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_use_steplr",
                    aiUseStepLr.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_step_size",
                    aiStepSize.ToString(CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_gamma",
                    aiGamma.ToString("G", CultureInfo.InvariantCulture),
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "ai_onnx_directory",
                    aiOnnxDirectory,
                    newline);
                replaced = UpsertSimpleConfigLine(
                    replaced,
                    "scan_xic_sheet",
                    xicSheetPath,
                    newline);

                // UTF-8 でディスクへ書き込み
                File.WriteAllText(configPath, replaced, new UTF8Encoding(false));

                // 再読み込みして即時反映
                AppConfig.Load();
                // Runs after AppConfig.Load has re-read the saved file, then applies the limit
                // reported by CompoundData to the data already in memory.
                ApplyConfiguredPeakLimitToLoadedData();

                try
                {
                    // Setting DialogResult throws InvalidOperationException when the window was
                    // not opened with ShowDialog; that exception is swallowed so Close still runs.
                    DialogResult = true;
                }
                catch
                {
                    // モーダルでない場合などは無視
                }

                Close();
            }
            catch (Exception ex)
            {
                // Validation messages and I/O errors both end here, and the window stays open so
                // the value can be corrected.
                MessageBox.Show("config.txt の保存に失敗しました: " + ex.Message);
            }
        }

        // ------------------------------------------------------------------
        // [Cancel]
        // ------------------------------------------------------------------
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // False tells a ShowDialog caller the dialog was cancelled; nothing is written to
                // config.txt.
                DialogResult = false;
            }
            catch
            {
                // 非モーダル表示された場合などは無視
            }

            Close();
        }

        private void AiOnnxBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Windows Forms folder dialog, disposed by the using block after it closes.
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = "Select ONNX folder";
                    dialog.ShowNewFolderButton = true;

                    // The current folder is preselected only if it exists; otherwise the dialog
                    // opens at its own default location.
                    string currentDirectory = ResolveAiOnnxDirectoryForDisplay(
                        AiOnnxDirectoryBox == null ? "" : AiOnnxDirectoryBox.Text);
                    if (Directory.Exists(currentDirectory))
                        dialog.SelectedPath = currentDirectory;

                    // The chosen absolute folder is converted to display form by
                    // SafeSetAiOnnxDirectory; it reaches config.txt only when Save is pressed.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        SafeSetAiOnnxDirectory(dialog.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ONNX folder の選択に失敗しました: " + ex.Message);
            }
        }

        private void XicSheetBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Title = "Select Scan XIC sheet";
                    dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";

                    // An existing sheet is preselected. Otherwise the dialog starts in the nearest
                    // existing ancestor of the configured path, or in the application folder.
                    string currentPath = ResolveXicSheetPathForDisplay(
                        XicSheetPathBox == null ? "" : XicSheetPathBox.Text);
                    if (File.Exists(currentPath))
                    {
                        dialog.FileName = currentPath;
                        dialog.InitialDirectory = Path.GetDirectoryName(currentPath);
                    }
                    else
                    {
                        string currentDirectory = GetExistingDirectoryOrDefault(Path.GetDirectoryName(currentPath));
                        if (!string.IsNullOrEmpty(currentDirectory))
                            dialog.InitialDirectory = currentDirectory;
                    }

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        SafeSetXicSheetPath(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("XIC sheet の選択に失敗しました: " + ex.Message);
            }
        }

        private void XicSheetOpenButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works on the absolute path, so a relative box value such as "data\xic.csv" is
                // checked and opened under the application folder, not the working directory.
                string path = ResolveXicSheetPathForDisplay(
                    XicSheetPathBox == null ? "" : XicSheetPathBox.Text);
                if (!File.Exists(path))
                {
                    // For a missing sheet the user is asked first: No returns without creating
                    // anything, and Yes writes the header template before opening.
                    if (MessageBox.Show(
                            "XIC sheet が存在しません。テンプレートを作成して開きますか？",
                            "Scan XIC",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    CreateXicSheetTemplate(path);
                }

                // Blocks until the editor window closes.
                OpenXicSheetEditor(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("XIC sheet を開けませんでした: " + ex.Message);
            }
        }

        private void XicSheetNewButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offers DefaultXicSheetFileName in the folder of the current sheet, or in its
                // nearest existing ancestor.
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = "Create Scan XIC sheet";
                    dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
                    dialog.FileName = DefaultXicSheetFileName;
                    string currentDirectory = GetExistingDirectoryOrDefault(Path.GetDirectoryName(ResolveXicSheetPathForDisplay(
                        XicSheetPathBox == null ? "" : XicSheetPathBox.Text)));
                    if (!string.IsNullOrEmpty(currentDirectory))
                        dialog.InitialDirectory = currentDirectory;

                    // Cancel leaves the box and all files unchanged.
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    // Creates the file, updates the box, then opens the modal editor; the new path
                    // is persisted only when Save is pressed.
                    CreateXicSheetTemplate(dialog.FileName);
                    SafeSetXicSheetPath(dialog.FileName);
                    OpenXicSheetEditor(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("XIC sheet の作成に失敗しました: " + ex.Message);
            }
        }

        /// <summary>
        /// Walks every loaded sample, trims each compound's area list to the configured limit and
        /// refreshes its summary, then asks the UI to refresh. Exceptions are swallowed, so this
        /// step never makes the save report an error.
        /// </summary>
        private static void ApplyConfiguredPeakLimitToLoadedData()
        {
            try
            {
                int limit = CompoundData.GetConfiguredMaxAreaCount();
                foreach (Sample sample in DataManager.Instance.Samples)
                {
                    // Samples with null data, and compounds that are null or have no areas, are
                    // skipped.
                    if (sample == null || sample.Data == null) continue;
                    foreach (CompoundData data in sample.Data)
                    {
                        if (data == null || data.Areas == null || data.Areas.Count == 0) continue;
                        data.TrimAreasToLimit(limit);
                        data.ApplyAreasToSummary();
                    }
                }

                // The two refreshes sit in separate try blocks, so a failure in the compound list
                // still lets the single chart update.
                try { UIManager.Instance.UpdateCompoundListParam(); } catch { }
                try
                {
                    if (UIManager.Instance.ChartSingle != null)
                        UIManager.Instance.UpdateChartSingle();
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// area_unit_base 行がファイル中にあれば置換、なければ末尾に追加する。
        /// </summary>
        private static string UpsertAreaUnitBaseLine(string original, int aub, string newline)
        {
            // 行全体を置き換える正規表現（大文字小文字無視、行頭マッチ）
            var regex = new Regex(@"(?im)^\s*(area[\s_]*unit[\s_]*base)\s*:[ \t]*.*?$");

            // 既存のキー表記に合わせて置き換える
            if (regex.IsMatch(original))
            {
                // Only the first matching line is rewritten, through both the count of 1 and the
                // flag; later duplicates stay in the file, and LoadConfig reads only the first
                // anyway. The match starts at the line's leading whitespace, so indentation, and
                // any blank lines just above because \s* crosses line breaks, go into the
                // rewritten text.
                bool replaced = false;
                string outT = regex.Replace(original, m =>
                {
                    if (replaced) return m.Value; // 既に置換済みなら原文そのまま
                    replaced = true;
                    string keyRaw = m.Groups[1].Value;
                    // The rewritten line uses NormalizeKey's spelling with the new index, e.g. "
                    // AREA unit base: 0" becomes "Area unit base: 1".
                    string normalized = NormalizeKey(keyRaw);
                    string newLine = $"{normalized}: {aub}";
                    return newLine;
                }, 1);
                return outT;
            }
            else
            {
                // 追加（末尾に改行がなければ newline を足してから）
                var sb = new StringBuilder();
                sb.Append(original);
                // Text without a final line break gets one first. For example, "legend_mode: 2"
                // with no trailing break becomes "legend_mode: 2", newline, "area_unit_base: 0",
                // newline.
                if (!string.IsNullOrEmpty(original) && !original.EndsWith("\n") && !original.EndsWith("\r"))
                    sb.Append(newline);
                sb.AppendFormat("area_unit_base: {0}", aub);
                sb.Append(newline);
                return sb.ToString();
            }
        }

        /// <summary>
        /// legend_mode 行がファイル中にあれば置換、なければ末尾に追加する。
        /// </summary>
        private static string UpsertLegendModeLine(string original, int legendMode, string newline)
        {
            // 行全体を置き換える正規表現（大文字小文字無視、行頭マッチ）
            var regex = new Regex(@"(?im)^\s*legend[\s_]*(mode)?\s*:[ \t]*.*?$");

            // ここでは config に書く値は数値で保存する
            if (regex.IsMatch(original))
            {
                // Any matched spelling, e.g. "Legend: 1", is rewritten with the canonical key
                // legend_mode and the numeric index.
                bool replaced = false;
                string outT = regex.Replace(original, m =>
                {
                    if (replaced) return m.Value; // 既に置換済みなら原文そのまま
                    replaced = true;
                    return $"legend_mode: {legendMode}";
                }, 1);
                return outT;
            }
            else
            {
                // 追加（末尾に改行がなければ newline を足してから）
                var sb = new StringBuilder();
                sb.Append(original);
                if (!string.IsNullOrEmpty(original) && !original.EndsWith("\n") && !original.EndsWith("\r"))
                    sb.Append(newline);
                sb.AppendFormat("legend_mode: {0}", legendMode);
                sb.Append(newline);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Same upsert as UpsertLegendModeLine for the data cursor, always written as
        /// "data_cursor_mode: N".
        /// </summary>
        private static string UpsertDataCursorModeLine(string original, int dataCursorMode, string newline)
        {
            var regex = new Regex(@"(?im)^\s*data[\s_]*cursor[\s_]*(mode)?\s*:[ \t]*.*?$");

            if (regex.IsMatch(original))
            {
                bool replaced = false;
                string outT = regex.Replace(original, m =>
                {
                    if (replaced) return m.Value;
                    replaced = true;
                    return $"data_cursor_mode: {dataCursorMode}";
                }, 1);
                return outT;
            }

            var sb = new StringBuilder();
            sb.Append(original);
            if (!string.IsNullOrEmpty(original) && !original.EndsWith("\n") && !original.EndsWith("\r"))
                sb.Append(newline);
            sb.AppendFormat("data_cursor_mode: {0}", dataCursorMode);
            sb.Append(newline);
            return sb.ToString();
        }

        /// <summary>
        /// Generic upsert used for every numeric and path key. The value text goes in verbatim, so
        /// a path is written unquoted, e.g. "scan_xic_sheet: data\xic.csv".
        /// </summary>
        private static string UpsertSimpleConfigLine(string original, string key, string value, string newline)
        {
            // Regex.Escape leaves '_' untouched, so "ai_train_epochs" becomes
            // ai[\s_]*train[\s_]*epochs, the same loose form LoadConfig reads.
            string escapedKey = Regex.Escape(key).Replace("_", @"[\s_]*");
            // The trailing .*?$ under Multiline stops before \n but not before \r, so the \r of a
            // CRLF line is part of the match and the replaced line ends in \n alone.
            var regex = new Regex(@"(?im)^\s*" + escapedKey + @"\s*:[ \t]*.*?$");

            if (regex.IsMatch(original))
            {
                bool replaced = false;
                string outT = regex.Replace(original, m =>
                {
                    if (replaced) return m.Value;
                    replaced = true;
                    return $"{key}: {value}";
                }, 1);
                return outT;
            }

            var sb = new StringBuilder();
            sb.Append(original);
            if (!string.IsNullOrEmpty(original) && !original.EndsWith("\n") && !original.EndsWith("\r"))
                sb.Append(newline);
            sb.Append(key);
            sb.Append(": ");
            sb.Append(value);
            sb.Append(newline);
            return sb.ToString();
        }

        /// <summary>
        /// The value must fill the rest of the line as an optional sign plus digits, so
        /// "ai_step_size: 200" gives 200 while "200 # note" fails to match and gives the default. A
        /// number too large for int, such as 99999999999, matches but fails TryParse and also gives
        /// the default.
        /// </summary>
        private static int ReadConfigInt(string text, string keyPattern, int defaultValue, int min, int max)
        {
            Match m = Regex.Match(
                text,
                @"(?im)^\s*" + keyPattern + @"\s*:\s*(?<value>[-+]?\d+)\s*$"
            );
            if (!m.Success) return defaultValue;

            int value;
            if (!int.TryParse(m.Groups["value"].Value, out value)) return defaultValue;
            // Clamping instead of rejecting: "max_peak_count: 0" loads as 1.
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>
        /// Reads the selected item's text, or the combo's own Text when the selection is not a
        /// ComboBoxItem, such as typed text, and parses it as a percent.
        /// </summary>
        private static int ReadComboPercent(ComboBox combo, string label, int min, int max)
        {
            string text = null;
            if (combo != null)
            {
                ComboBoxItem item = combo.SelectedItem as ComboBoxItem;
                text = item == null ? combo.Text : item.Content as string;
            }

            // Int32.MinValue marks a parse failure, since no allowed percent equals it. "abc"
            // throws "… must be a percent number." and "120%" throws the range message.
            int value = ParsePercentText(text, Int32.MinValue);
            if (value == Int32.MinValue)
                throw new InvalidOperationException(label + " must be a percent number.");
            if (value < min || value > max)
                throw new InvalidOperationException(
                    label + " must be from " +
                    min.ToString(CultureInfo.InvariantCulture) + " to " +
                    max.ToString(CultureInfo.InvariantCulture) + ".");

            return value;
        }

        /// <summary>
        /// Same text source as ReadComboPercent, but '%' is not removed, so "5" parses while "5%"
        /// throws.
        /// </summary>
        private static int ReadComboInt(ComboBox combo, string label, int min, int max)
        {
            string text = null;
            if (combo != null)
            {
                ComboBoxItem item = combo.SelectedItem as ComboBoxItem;
                text = item == null ? combo.Text : item.Content as string;
            }

            int value;
            // Invariant culture is tried first, then the current culture; the parsed value must
            // lie in min..max inclusive or the save aborts.
            if (!int.TryParse((text ?? "").Trim(), NumberStyles.Integer,
                              CultureInfo.InvariantCulture, out value) &&
                !int.TryParse((text ?? "").Trim(), NumberStyles.Integer,
                              CultureInfo.CurrentCulture, out value))
            {
                throw new InvalidOperationException(label + " must be a number.");
            }

            if (value < min || value > max)
                throw new InvalidOperationException(
                    label + " must be from " +
                    min.ToString(CultureInfo.InvariantCulture) + " to " +
                    max.ToString(CultureInfo.InvariantCulture) + ".");

            return value;
        }

        /// <summary>
        /// Trims the ends, removes every '%' and parses an integer: "30 %" gives 30 because
        /// trailing white space is allowed, while "30.5%" gives the fallback.
        /// </summary>
        private static int ParsePercentText(string text, int fallback)
        {
            string t = (text ?? "").Trim().Replace("%", "");
            int value;
            if (!int.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) &&
                !int.TryParse(t, NumberStyles.Integer, CultureInfo.CurrentCulture, out value))
            {
                return fallback;
            }
            return value;
        }

        /// <summary>
        /// The whole value must be an optional sign, digits, an optional fraction and an optional
        /// exponent. "ai_gamma: 0.3" gives 0.3 and "1E-08" gives 1e-8, while "0,3" does not match
        /// and gives the default. Results are clamped to min..max.
        /// </summary>
        private static double ReadConfigDouble(string text, string keyPattern, double defaultValue, double min, double max)
        {
            Match m = Regex.Match(
                text,
                @"(?im)^\s*" + keyPattern + @"\s*:\s*(?<value>[-+]?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)\s*$"
            );
            if (!m.Success) return defaultValue;

            double value;
            string raw = m.Groups["value"].Value;
            if (!double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out value) &&
                !double.TryParse(raw, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                return defaultValue;
            }

            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>
        /// The value is everything after the colon up to trailing whitespace, inner spaces
        /// included, so a line with the value "C:\My Models" in quotes yields C:\My Models once the
        /// quotes are stripped.
        /// </summary>
        private static string ReadConfigString(string text, string keyPattern, string defaultValue)
        {
            Match m = Regex.Match(
                text,
                @"(?im)^\s*" + keyPattern + @"\s*:[ \t]*(?<value>.*?)\s*$"
            );
            if (!m.Success) return defaultValue;

            return StripConfigQuotes(m.Groups["value"].Value.Trim());
        }

        private static int ReadTextBoxInt(string text, string label, int min, int max)
        {
            int value;
            if (!int.TryParse((text ?? "").Trim(), NumberStyles.Integer,
                              CultureInfo.InvariantCulture, out value) &&
                !int.TryParse((text ?? "").Trim(), NumberStyles.Integer,
                              CultureInfo.CurrentCulture, out value))
            {
                throw new InvalidOperationException(label + " must be a number.");
            }

            if (value < min || value > max)
                throw new InvalidOperationException(
                    label + " must be from " +
                    min.ToString(CultureInfo.InvariantCulture) + " to " +
                    max.ToString(CultureInfo.InvariantCulture) + ".");

            return value;
        }

        private static double ReadTextBoxDouble(string text, string label, double min, double max)
        {
            double value;
            if (!double.TryParse((text ?? "").Trim(), NumberStyles.Float,
                                 CultureInfo.InvariantCulture, out value) &&
                !double.TryParse((text ?? "").Trim(), NumberStyles.Float,
                                 CultureInfo.CurrentCulture, out value))
            {
                throw new InvalidOperationException(label + " must be a number.");
            }

            if (value < min || value > max)
                throw new InvalidOperationException(
                    label + " must be from " +
                    min.ToString("G", CultureInfo.InvariantCulture) + " to " +
                    max.ToString("G", CultureInfo.InvariantCulture) + ".");

            return value;
        }

        /// <summary>
        /// Turns a box or config value into an absolute path: quotes are stripped, environment
        /// variables expanded, and relative paths anchored at the application folder, so "models"
        /// becomes BaseDirectory\models. Blank input, or input that makes GetFullPath throw, yields
        /// the AppConfig default.
        /// </summary>
        private static string ResolveAiOnnxDirectoryForDisplay(string value)
        {
            string path = StripConfigQuotes(value);
            if (string.IsNullOrWhiteSpace(path))
                return AppConfig.GetDefaultAiOnnxDirectory();

            try
            {
                path = Environment.ExpandEnvironmentVariables(path.Trim());
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);

                return Path.GetFullPath(path);
            }
            catch
            {
                return AppConfig.GetDefaultAiOnnxDirectory();
            }
        }

        /// <summary>
        /// Resolving again accepts either a box value or an already resolved path. The default
        /// folder is saved as the literal "onnx", and any other folder as
        /// MakeRelativePathFromApplicationBase returns it, which keeps paths on another drive
        /// absolute.
        /// </summary>
        private static string GetAiOnnxConfigValueForSave(string directory)
        {
            string path = ResolveAiOnnxDirectoryForDisplay(directory);
            string defaultPath = AppConfig.GetDefaultAiOnnxDirectory();
            if (AreSameDirectory(path, defaultPath))
                return "onnx";

            return MakeRelativePathFromApplicationBase(path);
        }

        /// <summary>
        /// Same resolution rules as the ONNX directory, with the default sheet path as the
        /// fallback.
        /// </summary>
        private static string ResolveXicSheetPathForDisplay(string value)
        {
            string path = StripConfigQuotes(value);
            if (string.IsNullOrWhiteSpace(path))
                return AppConfig.GetDefaultXicSheetPath();

            try
            {
                path = Environment.ExpandEnvironmentVariables(path.Trim());
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);

                return Path.GetFullPath(path);
            }
            catch
            {
                return AppConfig.GetDefaultXicSheetPath();
            }
        }

        /// <summary>
        /// Resolving first means environment variables in the box are stored expanded, e.g.
        /// "%TEMP%\x.csv" is saved as the concrete temp path.
        /// </summary>
        private static string GetXicSheetConfigValueForSave(string path)
        {
            string fullPath = ResolveXicSheetPathForDisplay(path);
            string defaultPath = AppConfig.GetDefaultXicSheetPath();
            // The default sheet is saved in its relative form. Any other path is saved relative to
            // the application folder when it shares the folder's URI scheme, host and drive.
            if (AreSameFile(fullPath, defaultPath))
                return MakeRelativePathFromApplicationBase(defaultPath);

            return MakeRelativePathFromApplicationBase(fullPath);
        }

        /// <summary>
        /// Shared by both display setters. A blank path and a path equal to the default (ignoring
        /// case and trailing separators) both show as the default relative form; any other path is
        /// shown relative to the application folder where possible.
        /// </summary>
        private static string ToConfigDisplayPath(string resolvedPath,
                                                  string defaultPath,
                                                  string defaultRelativePath,
                                                  bool isDirectory)
        {
            if (string.IsNullOrWhiteSpace(resolvedPath))
                return defaultRelativePath;

            bool same = isDirectory
                ? AreSameDirectory(resolvedPath, defaultPath)
                : AreSameFile(resolvedPath, defaultPath);
            if (same)
                return defaultRelativePath;

            return MakeRelativePathFromApplicationBase(resolvedPath);
        }

        /// <summary>
        /// With the app in C:\App\, "C:\App\data\x.csv" gives "data\x.csv" and "C:\Other\y.csv"
        /// gives "..\Other\y.csv". "D:\y.csv" stays absolute because MakeRelativeUri returns an
        /// absolute URI across drives.
        /// </summary>
        private static string MakeRelativePathFromApplicationBase(string path)
        {
            try
            {
                // The trailing separator makes Uri treat the base as a folder; without it
                // MakeRelativeUri would resolve against the parent folder and return
                // "App\data\x.csv" instead of "data\x.csv".
                string basePath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                    !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }

                string fullPath = Path.GetFullPath(path ?? "");
                Uri baseUri = new Uri(basePath);
                Uri fullUri = new Uri(fullPath);

                // When the schemes, hosts or drives differ, for example a UNC share against a
                // local base, the absolute path is kept because a relative URI cannot be made.
                if (!string.Equals(baseUri.Scheme, fullUri.Scheme, StringComparison.OrdinalIgnoreCase))
                    return fullPath;
                if (baseUri.MakeRelativeUri(fullUri).IsAbsoluteUri)
                    return fullPath;

                // Unescaping undoes URI encoding, e.g. "My%20Data" back to "My Data", and '/' is
                // turned into the platform separator.
                string relative = Uri.UnescapeDataString(
                    baseUri.MakeRelativeUri(fullUri).ToString()
                ).Replace('/', Path.DirectorySeparatorChar);

                // A path equal to the base yields an empty relative URI, which is stored as ".".
                return string.IsNullOrWhiteSpace(relative) ? "." : relative;
            }
            catch
            {
                // Any failure, including GetFullPath on an empty string, returns the input
                // unchanged, or "" for null.
                return path ?? "";
            }
        }

        /// <summary>
        /// Compares full paths ignoring case and trailing separators, so "C:\App\data\" and
        /// "c:\app\data" are equal; input that cannot be resolved compares as unequal.
        /// </summary>
        private static bool AreSameFile(string left, string right)
        {
            try
            {
                string leftPath = Path.GetFullPath(left ?? "").TrimEnd(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar);
                string rightPath = Path.GetFullPath(right ?? "").TrimEnd(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar);
                return string.Equals(leftPath, rightPath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Climbs parent folders until one exists: for C:\x\y\z where only C:\x exists, it returns
        /// C:\x. Null, blank or no existing ancestor falls back to the application folder.
        /// </summary>
        private static string GetExistingDirectoryOrDefault(string directory)
        {
            try
            {
                while (!string.IsNullOrWhiteSpace(directory))
                {
                    if (Directory.Exists(directory))
                        return directory;

                    DirectoryInfo parent = Directory.GetParent(directory);
                    directory = parent == null ? null : parent.FullName;
                }
            }
            catch
            {
            }

            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Creates missing parent folders, then writes only the header row as UTF-8 without BOM,
        /// replacing any existing content of the file.
        /// </summary>
        private static void CreateXicSheetTemplate(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            File.WriteAllText(path, XicSheetTemplate + Environment.NewLine, new UTF8Encoding(false));
        }

        /// <summary>
        /// Owner ties the editor to this window, and ShowDialog blocks until the editor closes.
        /// </summary>
        private void OpenXicSheetEditor(string path)
        {
            Window3 window = new Window3(path);
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// Same comparison as AreSameFile, used where directories are compared: ToConfigDisplayPath
        /// and GetAiOnnxConfigValueForSave.
        /// </summary>
        private static bool AreSameDirectory(string left, string right)
        {
            try
            {
                string leftPath = Path.GetFullPath(left ?? "").TrimEnd(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar);
                string rightPath = Path.GetFullPath(right ?? "").TrimEnd(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar);
                return string.Equals(leftPath, rightPath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes one pair of matching outer quotes and trims again, so "' a b '" gives "a b".
        /// Mismatched quotes and one-character values are kept, and null gives "".
        /// </summary>
        private static string StripConfigQuotes(string value)
        {
            if (value == null) return "";

            value = value.Trim();
            if (value.Length >= 2 &&
                ((value[0] == '"' && value[value.Length - 1] == '"') ||
                 (value[0] == '\'' && value[value.Length - 1] == '\'')))
            {
                return value.Substring(1, value.Length - 2).Trim();
            }

            return value;
        }

        /// <summary>
        /// area unit base の正規化ヘルパ（元機能へ保存するときのキー名を正規化するのに使用）
        /// </summary>
        private static string NormalizeKey(string key)
        {
            // Whitespace runs collapse before underscores become spaces, so "Area Unit Base" gives
            // "Area unit base", while "area__unit_base" becomes "area  unit base", fails the test
            // and gives "area_unit_base".
            string k = Regex.Replace(key.Trim(), @"\s+", " ").Replace("_", " ").ToLowerInvariant();
            if (k == "area unit base") return "Area unit base"; // 入力の見読性を優先
            return "area_unit_base";
        }

        /// <summary>
        /// もとの文字列から改行コードを検出（既存の機能を踏襲）
        /// 見つからなければ null（→ Environment.NewLine を使う）
        /// </summary>
        private static string DetectNewline(string text)
        {
            // Only the first '\n' is examined: "a\r\nb" gives "\r\n" and "a\nb" gives "\n", as
            // does a '\n' at index 0. Text with only '\r' gives "\r", and text with no break gives
            // null, which Button_Click replaces with Environment.NewLine.
            if (string.IsNullOrEmpty(text)) return null;
            int idx = text.IndexOf('\n');
            if (idx > 0 && text[idx - 1] == '\r') return "\r\n";
            if (idx >= 0) return "\n";
            if (text.Contains("\r")) return "\r";
            return null;
        }
    }
}
