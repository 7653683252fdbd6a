/*
 * Reads config.txt from the executable's folder into static settings that the rest of the program
 * reads through properties and getter methods. Load first resets every setting to its default. It
 * then matches each key anywhere in the text with case-insensitive, multiline regular expressions,
 * clamps numbers into fixed ranges and strips quotes from strings. A missing file leaves the
 * defaults in place. Each getter calls EnsureLoaded, so the first access runs Load if nothing else
 * has. The two path getters turn the raw strings into absolute paths and fall back to a default
 * location when a setting is empty or cannot be resolved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// exe と同じフォルダにある config.txt を起動時に読み込みます。
    /// テキスト内の任意の場所の「area unit base : 0」または「area unit base : 1」を使用します。
    /// area unit base : 0 = mL/min の換算
    /// area unit base : 1 = mL/h の換算
    /// legend mode : 0 = CID、1 = CAS、2 = CID(CAS)
    /// data cursor mode : 0 = 詳細、1 = 簡易、2 = 非表示
    /// area fill opacity : 0～100（積分線下の塗りの不透明度）
    /// max peak count : 1～20（1成分内の最大積分検出数）
    /// ai train epochs : CNNモデルの最大学習エポック数
    /// ai train batch size : CNNモデルの学習ミニバッチサイズ
    /// ai target length : CNN入力長
    /// ai learning rate : CNNのAdam学習率
    /// ai use steplr : StepLR減衰(0/1)
    /// ai step size : StepLR減衰間隔
    /// ai gamma : StepLR減衰率
    /// ai onnx directory : 成分AI用ONNXモデル、モデル情報、メトリクス、設定を保存するフォルダ。空なら「exeのあるフォルダ/onnx」。
    /// xic sheet path : 保有成分選択画面で参照するXIC連携シートCSVのパス。空なら exe フォルダから親方向に XIC_MPST000148.csv を探索し見つからなければ exe フォルダ直下。
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// Joined with AppDomain.CurrentDomain.BaseDirectory, so the file is looked up next to the
        /// executable, not in the working directory.
        /// </summary>
        private const string ConfigFileName = "config.txt";
        /// <summary>
        /// Load sets this whether or not the file existed or parsing failed, so EnsureLoaded runs
        /// Load at most once unless Load is called again directly.
        /// </summary>
        private static bool loaded = false;

        /// <summary>config.txt の area unit base（0:mL/min, 1:mL/h）</summary>
        public static int config_Area_unit { get; private set; } = 0;

        /// <summary>凡例表示: 0=CID, 1=CAS, 2=CID(CAS)</summary>
        public static int config_Legend_mode { get; private set; } = 0;

        /// <summary>データカーソル: 0=詳細, 1=簡易, 2=非表示</summary>
        public static int config_DataCursor_mode { get; private set; } = 0;

        /// <summary>積分領域の塗りの不透明度、0～100</summary>
        public static int config_AreaFillOpacity { get; private set; } = 30;

        /// <summary>1クロマト内に登録できる最大積分数（設定正規化時1～20、未設定時の既定1）</summary>
        public static int config_MaxPeakCount { get; private set; } = 1;

        /// <summary>CNNモデルの最大学習エポック数</summary>
        public static int config_AiTrainEpochs { get; private set; } = 600;

        /// <summary>CNNモデルの学習ミニバッチサイズ</summary>
        public static int config_AiTrainBatchSize { get; private set; } = 8;

        /// <summary>CNN入力長</summary>
        public static int config_AiTargetLength { get; private set; } = 2048;

        /// <summary>CNNのAdam学習率</summary>
        public static double config_AiLearningRate { get; private set; } = 0.001;

        /// <summary>StepLR減衰採用(0/1)</summary>
        public static int config_AiUseStepLr { get; private set; } = 1;

        /// <summary>StepLR減衰間隔</summary>
        public static int config_AiStepSize { get; private set; } = 200;

        /// <summary>StepLR減衰率</summary>
        public static double config_AiGamma { get; private set; } = 0.3;

        /// <summary>成分AI用ONNXモデル等を保存するフォルダ（空なら exe と同じフォルダ配下の onnx）。</summary>
        public static string config_AiOnnxDirectory { get; private set; } = "";

        /// <summary>XIC連携シートCSVのパス（空なら既定探索に任せる）。保有成分選択画面で使用</summary>
        public static string config_XicSheetPath { get; private set; } = "";

        /// <summary>
        /// Load can be called again to reread the file. The resets come first so that a key removed
        /// from the file goes back to its default instead of keeping the last value read.
        /// </summary>
        public static void Load()
        {
            config_Area_unit = 0;
            config_Legend_mode = 0;
            config_DataCursor_mode = 0;
            config_AreaFillOpacity = 30;
            config_MaxPeakCount = 1;
            config_AiTrainEpochs = 600;
            config_AiTrainBatchSize = 8;
            config_AiTargetLength = 2048;
            config_AiLearningRate = 0.001;
            config_AiUseStepLr = 1;
            config_AiStepSize = 200;
            config_AiGamma = 0.3;
            config_AiOnnxDirectory = "";
            config_XicSheetPath = "";
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
                // A missing file is not an error: the return still passes through finally, so
                // loaded becomes true and the defaults stay.
                if (!File.Exists(path))
                    return;
                string text = File.ReadAllText(path, Encoding.UTF8);
                // Regex.Match takes the first matching line, so if a key appears twice the earlier
                // one wins. The [\s_]* parts accept "area unit base", "area_unit_base" or
                // "AreaUnitBase". Only a single 0 or 1 matches, so a value such as "2" or "01"
                // leaves the default 0.
                var m0 = Regex.Match(text, @"(?im)^\s*area[\s_]*unit[\s_]*base\s*:\s*([01])\s*$");
                if (m0.Success)
                    config_Area_unit = m0.Groups[1].Value == "1" ? 1 : 0;
                // The pattern accepts only one digit from 0 to 2, so int.Parse cannot fail here
                // and any other value keeps the default; the data cursor mode is read the same
                // way.
                var m1 = Regex.Match(text, @"(?im)^\s*legend[\s_]*mode\s*:\s*([0-2])\s*$");
                if (m1.Success)
                    config_Legend_mode = int.Parse(m1.Groups[1].Value);
                var m2 = Regex.Match(text, @"(?im)^\s*data[\s_]*cursor[\s_]*mode\s*:\s*([0-2])\s*$");
                if (m2.Success)
                    config_DataCursor_mode = int.Parse(m2.Groups[1].Value);
                // Out-of-range numbers are clamped rather than rejected: "area fill opacity : 150"
                // yields 100 and "-5" yields 0.
                config_AreaFillOpacity = ReadConfigInt(text, @"area[\s_]*fill[\s_]*opacity", config_AreaFillOpacity, 0, 100);
                // Any of the three key spellings sets this value, and the first line matching any
                // of them wins. "max peak count : 0" is raised to 1.
                config_MaxPeakCount = ReadConfigInt(text, @"(?:max[\s_]*peak[\s_]*count|max[\s_]*peaks[\s_]*per[\s_]*chrom(?:atogram)?|max[\s_]*area[\s_]*count)", config_MaxPeakCount, 1, 20);
                config_AiTrainEpochs = ReadConfigInt(text, @"ai[\s_]*train[\s_]*epochs", config_AiTrainEpochs, 1, 100000);
                config_AiTrainBatchSize = ReadConfigInt(text, @"ai[\s_]*train[\s_]*batch[\s_]*size", config_AiTrainBatchSize, 1, 1024);
                config_AiTargetLength = ReadConfigInt(text, @"ai[\s_]*target[\s_]*len(gth)?", config_AiTargetLength, 128, 65536);
                // Both doubles are clamped to 1e-8..10, so a zero or negative entry becomes 1e-8.
                config_AiLearningRate = ReadConfigDouble(text, @"ai[\s_]*learning[\s_]*rate", config_AiLearningRate, 1e-8, 10.0);
                config_AiUseStepLr = ReadConfigInt(text, @"ai[\s_]*use[\s_]*steplr", config_AiUseStepLr, 0, 1);
                config_AiStepSize = ReadConfigInt(text, @"ai[\s_]*step[\s_]*size", config_AiStepSize, 1, 100000);
                config_AiGamma = ReadConfigDouble(text, @"ai[\s_]*gamma", config_AiGamma, 1e-8, 10.0);
                // Strings are stored as written, minus quotes; environment variables and relative
                // paths are resolved later in GetAiOnnxDirectory and GetXicSheetPath.
                config_AiOnnxDirectory = ReadConfigString(text, @"ai[\s_]*onnx[\s_]*(directory|folder|dir)", config_AiOnnxDirectory);
                config_XicSheetPath = ReadConfigString(text, @"(?:scan[\s_]*xic[\s_]*sheet|xic[\s_]*sheet[\s_]*path|xic[\s_]*target[\s_]*(sheet|csv|file))", config_XicSheetPath);
            }
            catch
            {
                // Any exception, such as a read error, throws away values already parsed in the
                // try block and restores every default, so a half-read file never leaves mixed
                // settings.
                config_Area_unit = 0;
                config_Legend_mode = 0;
                config_DataCursor_mode = 0;
                config_AreaFillOpacity = 30;
                config_MaxPeakCount = 1;
                config_AiTrainEpochs = 600;
                config_AiTrainBatchSize = 8;
                config_AiTargetLength = 2048;
                config_AiLearningRate = 0.001;
                config_AiUseStepLr = 1;
                config_AiStepSize = 200;
                config_AiGamma = 0.3;
                config_AiOnnxDirectory = "";
                config_XicSheetPath = "";
            }
            finally
            {
                loaded = true;
            }
        }

        /// <summary>起動直後に Load できずフォールバック時など用。</summary>
        public static void EnsureLoaded()
        {
            if (!loaded)
                Load();
        }

        /// <summary>1クロマト内最大積分数。config 未設定なら 1、0 以下は 1 扱い（1～20）。</summary>
        public static int GetMaxPeakCount()
        {
            EnsureLoaded();
            // This clamps again even though Load already limits the value to 1..20, so the result
            // stays in range whatever config_MaxPeakCount holds.
            return Math.Max(1, Math.Min(config_MaxPeakCount, 20));
        }

        /// <summary>成分AI用ONNXファイルを保存するフォルダの既定値（exeと同じフォルダの onnx）。</summary>
        public static string GetDefaultAiOnnxDirectory()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "onnx");
        }

        /// <summary>成分AI用ONNXファイルを保存するフォルダ。config 未設定なら exe と同じフォルダ配下の onnx。相対パス可。</summary>
        public static string GetAiOnnxDirectory()
        {
            EnsureLoaded();
            string path = (config_AiOnnxDirectory ?? "").Trim();
            if (path.Length == 0)
                return GetDefaultAiOnnxDirectory();
            try
            {
                // %NAME% references are expanded first. A relative result such as "models" then
                // becomes BaseDirectory\models, and GetFullPath resolves any ".." segments.
                path = Environment.ExpandEnvironmentVariables(path);
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                return Path.GetFullPath(path);
            }
            catch
            {
                // The path calls can throw on a malformed value; in that case the default folder
                // is returned instead of passing the error on.
                return GetDefaultAiOnnxDirectory();
            }
        }

        /// <summary>XIC連携シートCSVの既定パス。exeから親方向に XIC_MPST000148.csv を探索し、見つからなければ exe 直下の同名ファイルパスを返す（存在しなくてもパスは返す）。</summary>
        public static string GetDefaultXicSheetPath()
        {
            // Searches the executable's folder and up to six ancestors. The fallback path is
            // returned even when no such file exists there.
            string found = FindFileUpward(AppDomain.CurrentDomain.BaseDirectory, "XIC_MPST000148.csv", 6);
            if (!string.IsNullOrEmpty(found))
                return found;
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XIC_MPST000148.csv");
        }

        /// <summary>保有成分選択画面で使用するXICシートCSVのパス。config 未設定なら既定探索。相対パスは exe プロセス位置基準で解決。</summary>
        public static string GetXicSheetPath()
        {
            EnsureLoaded();
            // Null or blank settings use the default search; otherwise the path is resolved
            // exactly as in GetAiOnnxDirectory.
            string path = (config_XicSheetPath ?? "").Trim();
            if (path.Length == 0)
                return GetDefaultXicSheetPath();
            try
            {
                path = Environment.ExpandEnvironmentVariables(path);
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                return Path.GetFullPath(path);
            }
            catch
            {
                return GetDefaultXicSheetPath();
            }
        }

        /// <summary>startDirectory から maxDepth 世代上まで、指定ファイルを探して最初に見つかったフルパスを返す。見つからなければ null。</summary>
        private static string FindFileUpward(string startDirectory, string fileName, int maxDepth)
        {
            try
            {
                var dir = new DirectoryInfo(startDirectory);
                // Depth 0 is startDirectory itself, so with maxDepth 6 up to seven folders are
                // checked. The loop stops early when Parent becomes null at the root.
                for (int depth = 0; dir != null && depth <= maxDepth; dir = dir.Parent, depth++)
                {
                    string candidate = Path.Combine(dir.FullName, fileName);
                    if (File.Exists(candidate))
                        return candidate;
                }
            }
            catch { }
            // Errors while walking the folders end the search with null, the same result as not
            // finding the file.
            return null;
        }

        /// <summary>
        /// Builds the full line pattern around keyPattern: leading whitespace, the key, a colon,
        /// then an optionally signed integer alone on its line. A decimal such as "30.5" does not
        /// match, so the default is kept.
        /// </summary>
        private static int ReadConfigInt(string text, string keyPattern, int defaultValue, int min, int max)
        {
            var m = Regex.Match(text, @"(?im)^\s*" + keyPattern + @"\s*:\s*(?<value>[-+]?\d+)\s*$");
            if (!m.Success)
                return defaultValue;
            // TryParse fails on values beyond Int32, such as "99999999999", and the default is
            // returned instead of the range limit.
            if (!int.TryParse(m.Groups["value"].Value, out int value))
                return defaultValue;
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        /// <summary>
        /// The value must start with digits, so "0.001" and "1e-3" match but ".001" and "1,5" do
        /// not and keep the default.
        /// </summary>
        private static double ReadConfigDouble(string text, string keyPattern, double defaultValue, double min, double max)
        {
            var m = Regex.Match(text, @"(?im)^\s*" + keyPattern + @"\s*:\s*(?<value>[-+]?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)\s*$");
            if (!m.Success)
                return defaultValue;
            string raw = m.Groups["value"].Value;
            if (!double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                if (!double.TryParse(raw, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    return defaultValue;
            }
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        private static string ReadConfigString(string text, string keyPattern, string defaultValue)
        {
            // After the colon, [ \t]* is used instead of \s* so that an empty value cannot run on
            // into the next line. The value may contain spaces and colons. An empty value returns
            // "" rather than the default.
            var m = Regex.Match(text, @"(?im)^\s*" + keyPattern + @"\s*:[ \t]*(?<value>.*?)\s*$");
            if (!m.Success)
                return defaultValue;
            return StripConfigQuotes(m.Groups["value"].Value.Trim());
        }

        private static string StripConfigQuotes(string value)
        {
            if (value == null)
                return "";
            value = value.Trim();
            if (value.Length >= 2)
            {
                char first = value[0];
                char last = value[value.Length - 1];
                // Only one matching pair of outer quotes is removed: "C:\data" becomes C:\data,
                // while a mismatched pair such as 'abc" is kept as written.
                if ((first == '"' && last == '"') || (first == '\'' && last == '\''))
                    return value.Substring(1, value.Length - 2).Trim();
            }
            return value;
        }
    }
}
