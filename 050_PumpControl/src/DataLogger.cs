/*
 * Records the multi-pump pressure and flow readings as delimited text rows, one per second, in
 * files named by a start timestamp inside a DataLogger subfolder of the owner's data folder. The
 * constructor deletes files older than the configured number of months and makes sure the folder
 * exists. Start opens or creates the current file and starts a one-second timer. Each tick,
 * serialized by streamLock, may move to a new file part, creates the file with its name and unit
 * lines when it is missing, then formats a row and pushes it through a ring buffer to the shared
 * StreamWriter. Stop halts the timer and closes the writer, and Restart either stops and starts
 * under a new suffix or renames the existing files and reopens the writer. Errors are logged,
 * copied to Data.ErrorMessage and raised or cleared as diagnostic messages on the owning
 * MultiPumpControl.
 */
using NLog;
using PumpControl.Models;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Timers;

namespace PumpControl
{
    public class DataLogger
    {
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Subfolder name joined to MultiPumpControl.MPCDataFolder in the constructor; every file
        /// this class creates, renames or prunes lives directly in it.
        /// </summary>
        public const string DATALOGGER_FOLDER = @"DataLogger";

        /// <summary>
        /// Rows per file part, compared with Data.DataRows on each tick; e.g. at DataRows 1,000,000
        /// with FilePart 0 the difference 1,000,000 is not below the limit, so FilePart becomes 1.
        /// </summary>
        public const long MAX_RECORDS_PER_FILE = 1_000_000;
        /// <summary>
        /// Capacity handed to the ring buffer; when the buffer reports IsOverloaded the tick also
        /// moves to a new file part.
        /// </summary>
        public const long MAX_RECORDS_IN_BUFFER = 100_000;

        /// <summary>
        /// Created anew on each Start; System.Timers.Timer raises Elapsed on pool threads, so ticks
        /// can overlap and depend on streamLock.
        /// </summary>
        private System.Timers.Timer? writeTimer;

        // The main writting stream
        private StreamWriter? streamWriter;

        /// <summary>
        /// Owner that supplies the data folder, the settings object, the live value and unit of
        /// every column, and the diagnostic message list.
        /// </summary>
        private readonly MultiPumpControl multiPumpControl = null;

        /// <summary>
        /// Replaced in the constructor by the owner's DataLoggerSettings instance, so separator,
        /// format, rounding and retention changes made through the owner are seen here.
        /// </summary>
        public Models.DataLoggerSettings Settings { get; set; } = new Models.DataLoggerSettings();
        /// <summary>
        /// Runtime state shared with readers of this class: folder, filename parts, row count, file
        /// part, last row text, recording flag and error text.
        /// </summary>
        public Models.DataLoggerData Data { get; set; } = new Models.DataLoggerData();

        // Contains the data buffer for the datapoints not saved in file yet
        RingBuffer dataBuffer = new RingBuffer(MAX_RECORDS_IN_BUFFER, true);
        /// <summary>
        /// Keeps Start from creating a second timer and stream while one runs; Stop and a failed
        /// file creation reset it.
        /// </summary>
        private bool isStarted = false;
        /// <summary>
        /// Serializes timer ticks with the in-place branch of Restart, so files are never renamed
        /// while a row is being written.
        /// </summary>
        private readonly object streamLock = new object();

        /// <summary>
        /// Pruning runs before the folder check, so with no folder yet it does nothing; logging
        /// itself waits for Start.
        /// </summary>
        public DataLogger(MultiPumpControl multiPumpControl)
        {
            this.multiPumpControl = multiPumpControl;
            Data.Folder = Path.Combine(multiPumpControl.MPCDataFolder, DATALOGGER_FOLDER);
            Settings = multiPumpControl.Settings.DataLoggerSettings;

            DeleteFiles();
            DataLoggerInit();
        }

        // This is called one time per second
        private void SendTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // A tick first decides whether to begin a new file part, then makes sure Data.Filepath
            // exists with its header lines, then formats the current values into a row, keeps it
            // in Data.DataStream and writes it, so the row lands in the file chosen for it.
            lock (streamLock)
            {
                // Create a new file, if this one reached the maximum number of lines or
                // the buffer is reached it maximum
                if (Data.DataRows - (Data.FilePart * MAX_RECORDS_PER_FILE) >= MAX_RECORDS_PER_FILE
                    || dataBuffer.IsOverloaded)
                    Data.FilePart++;

                // If file doesn't exists creates and writes the headers and units lines
                if (!File.Exists(Data.Filepath))
                {
                    // CreateFile reopens the writer on this path and writes the name and unit
                    // lines before the first row goes in.
                    CreateFile();
                }

                // Writes the data
                Data.DataStream = GetDataString();

                WriteData(Data.DataStream);
            }
        }

        #region Public Methods

        /// <summary>
        /// Each start takes a fresh timestamp base name, so two starts within the same second get
        /// the same base; if Data.Filepath then names an existing file, it is reopened for
        /// appending instead of being recreated with headers.
        /// </summary>
        public void Start()
        {
            if (isStarted)
            {
                return;
            }

            // Set before the file is created and cleared again if creation fails, so a later Start
            // can retry.
            isStarted = true;

            logger.Info("Start Data Logger.");

            Data.ErrorMessage = string.Empty;
            Data.FilenameBase = GetFilenameBase();

            if (!File.Exists(Data.Filepath))
            {
                // If we can create the file, goes to file saving and send timer
                if (!CreateFile())
                {
                    isStarted = false;
                    return;
                }
            }
            else
            {
                // An existing file is reopened so that writing appends to it.
                NewStream();
            }

            // Starts the timers
            writeTimer = new System.Timers.Timer(1000);
            // The handler is attached to a new timer only after the file is ready, so the first
            // row is written about one second after Start.
            writeTimer.Elapsed += new ElapsedEventHandler(SendTimer_Elapsed);
            writeTimer.Enabled = true;
        }


        /// <summary>
        /// Disposing the timer stops further ticks; the writer is closed but stays in the field,
        /// and NewStream closes it again before replacing it, which a closed StreamWriter
        /// tolerates.
        /// </summary>
        public void Stop()
        {
            isStarted = false;

            Data.Recording = false;
            Data.DataStream = "";

            if (writeTimer != null)
            {
                writeTimer.Enabled = false;
                writeTimer?.Dispose();
            }

            streamWriter?.Close();
        }

        /// <summary>
        /// Restart the data logging.
        /// </summary>
        /// <param name="newFilenameSuffix">The new filename suffix</param>
        /// <param name="startNewFile">If true, starts a new file; otherwise renames the current files and keeps writing to them</param>
        public void Restart(string newFilenameSuffix, bool startNewFile = true)
        {
            // A new file goes through Stop and Start, which also picks a new timestamp base, so
            // the suffix applies only to the new file; Data.FilePart and Data.DataRows are left as
            // they are.
            if (startNewFile)
            {
                Stop();
                Data.FilenameSuffix = newFilenameSuffix;
                Start();
            }
            else
            {
                // Holding streamLock keeps ticks out while files move; lines still waiting in the
                // ring buffer are dropped, the writer is closed so its file can be moved, and
                // NewStream reopens whatever Data.Filepath names after the suffix change,
                // appending to the renamed file.
                lock (streamLock)
                {
                    // Clear the data buffer and close the file
                    dataBuffer.Clear();
                    streamWriter?.Close();

                    RenameFiles(newFilenameSuffix);

                    // Open a new stream
                    NewStream();
                }
            }
        }

        #endregion

        #region Files methods

        /// <summary>
        /// Matches by prefix on the name without extension, so every part and extension sharing it
        /// is renamed; with old prefix X and new prefix Y, X_2.csv becomes Y_2.csv. A file whose
        /// name merely begins with X, such as X1.csv, matches as well.
        /// </summary>
        private void RenameFiles(string newFilenameSuffix)
        {
            try
            {
                string oldFilenameWithoutExtension = Data.FilenameWithoutExtension;
                // The old name is read before the suffix changes, because
                // Data.FilenameWithoutExtension is read again below to give the new name.
                Data.FilenameSuffix = newFilenameSuffix;

                string[] files = Directory.GetFiles(Data.Folder);
                foreach (string filepath in files)
                {
                    string filename = Path.GetFileName(filepath);
                    if (filename.StartsWith(oldFilenameWithoutExtension))
                    {
                        // Replace swaps every occurrence of the old prefix in the name, not only
                        // the leading one.
                        string newFilename = filename.Replace(oldFilenameWithoutExtension, Data.FilenameWithoutExtension);
                        string newFilepath = Path.Combine(Data.Folder, newFilename);

                        // Rename the file
                        MoveFile(filepath, newFilepath);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "RenameFile error.");
                Data.ErrorMessage = "RenameFile files error. " + Environment.NewLine + ex.Message;

                multiPumpControl.MPCDiagnosticMessages.Update("RenameLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, true);
            }
        }

        /// <summary>
        /// Failures are caught here for each file, so one locked file does not stop RenameFiles
        /// from renaming the rest.
        /// </summary>
        private void MoveFile(string oldFilepath, string newFilepath)
        {
            try
            {
                // An existing file with the target name is replaced.
                if (System.IO.File.Exists(newFilepath)) System.IO.File.Delete(newFilepath);
                // File.Move without an overwrite flag throws when the target exists, which is why
                // the target is deleted first.
                System.IO.File.Move(oldFilepath, newFilepath);

                logger.Info($"Data Logger. Rename file '{oldFilepath}' to '{newFilepath}'");
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"RenameFile '{oldFilepath}' to '{newFilepath}' error.");
                Data.ErrorMessage = @"RenameFile file error. " + System.Environment.NewLine + ex.Message;

                multiPumpControl.MPCDiagnosticMessages.Update("DL#RLF", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, true);
            }
        }

        /// <summary>
        /// Only makes sure the folder exists, creating missing parent folders too; on failure it
        /// logs and returns false.
        /// </summary>
        private bool DataLoggerInit()
        {
            try
            {
                if (!Directory.Exists(Data.Folder))
                    Directory.CreateDirectory(Data.Folder);

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "DataLoggerInit error. Filepath: '" + Data.Filepath + "'.");
                return false;
            }
        }

        private string GetFilenameBase()
        {
            // Sortable local-time stamp to the second, formatted with the invariant culture so the
            // name does not vary with the machine's locale.
            return DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true whenever the file exists after the attempt, even if writing the header
        /// lines threw after it was opened, so Start goes on and the timer writes rows into it.
        /// </summary>
        private bool CreateFile()
        {
            try
            {
                // Try to open a new file
                NewStream();

                // Write file headers an units
                streamWriter.Write(GetChannelNamesString());
                // The units line comes second, so a file begins with two header lines before its
                // first data row.
                streamWriter.Write(GetChannelUnitsString());

                // Passing false clears an earlier creation error in the diagnostics.
                multiPumpControl.MPCDiagnosticMessages.Update("CreateLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, false);

                logger.Info("Data Logger. Create file: " + Data.Filepath);

                return true;
            }
            catch (Exception ex)
            {
                // If the file already exists, doesn't show error
                if (File.Exists(Data.Filepath))
                {
                    return true;
                }

                logger.Error(ex, "Create data file '" + Data.Filepath + "' error.");
                Data.ErrorMessage = $"Create data file '{Data.Filepath}' error. {Environment.NewLine}{ex.Message}";
                Data.Recording = false;

                multiPumpControl.MPCDiagnosticMessages.Update("CreateLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, true);

                return false;
            }
        }

        /// <summary>
        /// The row is counted once buffered, whether or not the file write succeeds. If the writer
        /// throws, DeleteLine and Clear are skipped, so the row stays in the ring buffer and goes
        /// out with later rows on the next successful tick.
        /// </summary>
        private void WriteData(string data)
        {
            try
            {
                // Writes the datum to the buffer (ringbuffer)
                dataBuffer.Write(data);
                Data.DataRows += 1;

                // Locks the current writer object, the same object NewStream locks while swapping
                // in a new writer.
                lock (streamWriter)
                {
                    // We try to flush complete lines. First, we get the oldests lines
                    streamWriter.Write(dataBuffer.ShowLine());
                    // The oldest line is removed only after it was written, so a failed write
                    // keeps it.
                    dataBuffer.DeleteLine();


                    // Now, we will flush all the ramaining complete lines
                    if (dataBuffer.Count > 0)
                    {
                        // Lines held back by earlier failures are written in one go and the buffer
                        // is emptied.
                        streamWriter.Write(dataBuffer.ShowAllLines());
                        dataBuffer.Clear();
                    }
                }

                // Resets the error message
                Data.ErrorMessage = "";
                // A good write clears the error text and marks recording on every tick, so a
                // single success ends an earlier error state.
                Data.Recording = true;

                multiPumpControl.MPCDiagnosticMessages.Update("WriteToLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, false);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Write data to '" + Data.Filepath + "' error.");
                Data.ErrorMessage = $"Write data to '{Data.Filepath}' error. {Environment.NewLine}{ex.Message}";
                Data.Recording = false;

                multiPumpControl.MPCDiagnosticMessages.Update("WriteToLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, true);
            }
        }

        // Open a new File.
        private void NewStream()
        {
            // Closes the current stream
            streamWriter?.Close();

            // Opens a new stream
            if (streamWriter == null)
            {
                // Reached only on the first open, since Close above does not set the field to
                // null. OpenOrCreate with a seek to the end appends to an existing file instead of
                // truncating it, and FileShare.Read lets other programs read the file while it is
                // written.
                streamWriter = new StreamWriter(
                    new FileStream(
                        Data.Filepath,
                        FileMode.OpenOrCreate,
                        FileAccess.Write, FileShare.Read), // NOTE: allow Read, that admits to open for reading
                    Encoding.UTF8);
                streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                // AutoFlush sends every Write to the file at once, so rows reach disk without an
                // explicit Flush.
                streamWriter.AutoFlush = true;
            }
            else
            {
                // Locks the old, already closed writer while the field is switched to the new one.
                lock (streamWriter)
                {
                    streamWriter = new StreamWriter(
                        new FileStream(
                            Data.Filepath,
                            FileMode.OpenOrCreate,
                            FileAccess.Write, FileShare.Read), // NOTE: allow Read, that admits to open for reading
                        Encoding.UTF8);
                    streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                    streamWriter.AutoFlush = true;
                }
            }
        }

        private void DeleteFiles()
        {
            // The cutoff is DeleteFilesPeriod months before now, by creation time; with 3, files
            // created more than three months ago are removed, and with 0 every file created before
            // this moment goes. Only files directly in the folder are checked, of any name or
            // extension.
            DateTime deleteBefore = DateTime.Now.AddMonths(-1 * Settings.DeleteFilesPeriod);

            if (Directory.Exists(Data.Folder))
            {
                string[] files = Directory.GetFiles(Data.Folder);
                foreach (string filepath in files)
                {
                    DateTime fileCreationTime = File.GetCreationTime(filepath);
                    if (fileCreationTime < deleteBefore)
                        DeleteFile(filepath);
                }
            }
        }

        /// <summary>
        /// A failure is logged and flagged in the diagnostics for this file, and pruning continues
        /// with the next one.
        /// </summary>
        private void DeleteFile(string filepath)
        {
            try
            {
                File.Delete(filepath);

                logger.Info("Delete file '" + filepath + "'.");
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Delete file '" + filepath + "' error.");

                multiPumpControl.MPCDiagnosticMessages.Update("DeleteLogFileError", DiagMessageModel.MessageSources.DataLogger, DiagMessageModel.MessageType.Error, true);
            }
        }
        #endregion

        #region File stream methods

        string GetChannelNamesString()
        {
            // File headers
            StringBuilder data = new StringBuilder();

            // A [sep] marker in the date-time format splits the timestamp into two cells, so the
            // header gets Date and Time columns instead of one Datetime column.
            if (!Settings.DateTimeFormat.Contains("[sep]"))
            {
                data.Append("Datetime" + Settings.DataSeparator);
            }
            else
            {
                data.Append("Date" + Settings.DataSeparator);
                data.Append("Time" + Settings.DataSeparator);
            }

            // Generic data
            data.Append("Discharge Pressure Max" + Settings.DataSeparator);
            // The 20 names follow the same order as GetChannelUnitsString and GetDataArray:
            // overall values, then groups A to D, four columns each.
            data.Append("Discharge Pressure Avg" + Settings.DataSeparator);
            data.Append("Combined Pump Rate" + Settings.DataSeparator);
            data.Append("Combined Pump Total" + Settings.DataSeparator);

            data.Append("Discharge Pressure Max A" + Settings.DataSeparator);
            data.Append("Discharge Pressure Avg A" + Settings.DataSeparator);
            data.Append("Combined Pump Rate A" + Settings.DataSeparator);
            data.Append("Combined Pump Total A" + Settings.DataSeparator);

            data.Append("Discharge Pressure Max B" + Settings.DataSeparator);
            data.Append("Discharge Pressure Avg B" + Settings.DataSeparator);
            data.Append("Combined Pump Rate B" + Settings.DataSeparator);
            data.Append("Combined Pump Total B" + Settings.DataSeparator);

            data.Append("Discharge Pressure Max C" + Settings.DataSeparator);
            data.Append("Discharge Pressure Avg C" + Settings.DataSeparator);
            data.Append("Combined Pump Rate C" + Settings.DataSeparator);
            data.Append("Combined Pump Total C" + Settings.DataSeparator);

            data.Append("Discharge Pressure Max D" + Settings.DataSeparator);
            data.Append("Discharge Pressure Avg D" + Settings.DataSeparator);
            data.Append("Combined Pump Rate D" + Settings.DataSeparator);
            // The last column has no trailing separator, so the line ends in the newline.
            data.Append("Combined Pump Total D");

            data.Append(System.Environment.NewLine);
            return data.ToString();
        }

        string GetChannelUnitsString()
        {
            // File units'
            StringBuilder data = new StringBuilder();

            // The timestamp cells show the format itself with [sep] replaced; format
            // yyyy-MM-dd[sep]HH:mm:ss with separator ; gives yyyy-MM-dd;HH:mm:ss, filling both the
            // Date and Time columns.
            data.Append(Settings.DateTimeFormat.Replace("[sep]", Settings.DataSeparator) + Settings.DataSeparator);

            // Generic data
            data.Append(multiPumpControl.MultiPumpData.PressureMax.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.PressureAverage.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpRate.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpTotal.Unit + Settings.DataSeparator);

            data.Append(multiPumpControl.MultiPumpData.PressureMaxA.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.PressureAverageA.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpRateA.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpTotalA.Unit + Settings.DataSeparator);

            data.Append(multiPumpControl.MultiPumpData.PressureMaxB.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.PressureAverageB.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpRateB.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpTotalB.Unit + Settings.DataSeparator);

            data.Append(multiPumpControl.MultiPumpData.PressureMaxC.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.PressureAverageC.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpRateC.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpTotalC.Unit + Settings.DataSeparator);

            data.Append(multiPumpControl.MultiPumpData.PressureMaxD.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.PressureAverageD.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpRateD.Unit + Settings.DataSeparator);
            data.Append(multiPumpControl.MultiPumpData.CombinedPumpTotalD.Unit);

            data.Append(System.Environment.NewLine);
            return data.ToString();
        }

        /// <summary>
        /// A caller may pass a ready timestamp and values; the timer passes none, so the current
        /// time and live values are read. The timestamp uses the same [sep]-replaced format as the
        /// units line, so it fills one or two cells to match the header.
        /// </summary>
        string GetDataString(Tuple<DateTime, float[]>? dataArray = null)
        {
            if (dataArray == null)
                dataArray = GetDataArrayWithDateTime();

            StringBuilder data = new StringBuilder();
            data.Append(dataArray.Item1.ToString(Settings.DateTimeFormat.Replace("[sep]", Settings.DataSeparator), CultureInfo.InvariantCulture));
            data.Append(Settings.DataSeparator);
            // Column separator, decimal separator and rounding all come from Settings; the newline
            // after it keeps each buffered entry a complete line.
            data.Append(Helper.DataArrayToString(dataArray.Item2, Settings.DataSeparator, Settings.DecimalSeparator, Settings.Rounding));
            data.Append(System.Environment.NewLine);
            return data.ToString();
        }

         /// <summary>
         /// Pairs local DateTime.Now, the same clock as the file name, with a fresh snapshot of the
         /// values.
         /// </summary>
         Tuple<DateTime, float[]> GetDataArrayWithDateTime()
        {
            return new Tuple<DateTime, float[]>(DateTime.Now, GetDataArray()
            );
        }

        /// <summary>
        /// Fills exactly 20 slots in header order; adding a column means changing the array size,
        /// the names line and the units line together.
        /// </summary>
        float[] GetDataArray()
        {
            // Lets generate a new array with all values
            float[] dataArray = new float[20];
            int index = 0;

            dataArray[index++] = multiPumpControl.MultiPumpData.PressureMax.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.PressureAverage.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpRate.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpTotal.Value;

            dataArray[index++] = multiPumpControl.MultiPumpData.PressureMaxA.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.PressureAverageA.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpRateA.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpTotalA.Value;

            dataArray[index++] = multiPumpControl.MultiPumpData.PressureMaxB.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.PressureAverageB.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpRateB.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpTotalB.Value;

            dataArray[index++] = multiPumpControl.MultiPumpData.PressureMaxC.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.PressureAverageC.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpRateC.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpTotalC.Value;

            dataArray[index++] = multiPumpControl.MultiPumpData.PressureMaxD.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.PressureAverageD.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpRateD.Value;
            dataArray[index++] = multiPumpControl.MultiPumpData.CombinedPumpTotalD.Value;

            // Passed by ref, so the helper may change values in place or replace the array before
            // it is returned.
            Helper.ReplaceNanAndInfinityValues(ref dataArray);

            return dataArray;
        }
        #endregion
    }
}
