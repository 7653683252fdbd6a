/*
 * Holds the state of the CSV data logger for binding: target folder, file name parts, file part
 * number, row count, latest data text, recording flag and error message. The file name is built
 * from a base and an optional suffix, and the full path adds the folder and, from part 1 onward, a
 * part number. Recording, DataRows and DataStream can be set only inside the assembly. Setters
 * skip equal values and raise PropertyChanged for the properties that depend on them.
 */
using System.ComponentModel;
using System.IO;

namespace PumpControl.Models
{
    public class DataLoggerData : INotifyPropertyChanged
    {
        /// <summary>
        /// Part 0 is the first file, whose path carries no part number; this property raises no
        /// change event of its own.
        /// </summary>
        public int FilePart { get; set; } = 0;
        private int _dataRows = 0;
        private string _dataStream;
        private string _folder;
        private string _filenameBase;
        private string _filenameSuffix = "";
        private string _errorMessage;
        private bool _recording;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string Folder
        {
            get => _folder;
            set
            {
                if (_folder == value)
                    return;

                _folder = value;
                // Only Filepath depends on the folder, so only it is announced.
                OnPropertyChanged(nameof(Filepath));
            }
        }

        public string FilenameBase
        {
            get => _filenameBase;
            set
            {
                if (_filenameBase == value)
                    return;

                _filenameBase = value;
                OnPropertyChanged(nameof(FilenameBase));
                OnPropertyChanged(nameof(FilenameWithoutExtension));
                OnPropertyChanged(nameof(Filename));
                OnPropertyChanged(nameof(Filepath));
                // A new base name starts a new series: part numbering and the row count go back to
                // zero.
                FilePart = 0;
                DataRows = 0;
            }
        }

        public string FilenameSuffix
        {
            get => _filenameSuffix;
            set
            {
                if (_filenameSuffix == value)
                    return;

                _filenameSuffix = value;
                OnPropertyChanged(nameof(FilenameSuffix));
                OnPropertyChanged(nameof(FilenameWithoutExtension));
                OnPropertyChanged(nameof(Filename));
            }
        }

        public string FilenameWithoutExtension
        {
            get
            {
                string filename;
                // A null, empty or whitespace suffix is left out: base "run" alone gives "run",
                // with suffix "a" it gives "run_a".
                if (!string.IsNullOrWhiteSpace(FilenameSuffix))
                    filename = FilenameBase + "_" + FilenameSuffix;
                else
                    filename = FilenameBase ?? "";
                return filename;
            }
        }

        public string Filename
        {
            get => FilenameWithoutExtension + ".csv";
        }

        public string Filepath
        {
            get
            {
                // Example: folder "logs" and name "run_a" give logs/run_a.csv for part 0 and
                // logs/run_a_2.csv for part 2. Path.Combine throws if Folder is still null.
                if(FilePart == 0)
                    return  Path.Combine(Folder, FilenameWithoutExtension + ".csv");
                else
                    return Path.Combine(Folder, $"{FilenameWithoutExtension}_{FilePart}.csv");
            }
        }

        public bool Recording
        {
            get => _recording;
            internal set
            {
                if (_recording == value)
                    return;
                _recording = value;
                OnPropertyChanged(nameof(Recording));
            }
        }

        public int DataRows
        {
            get => _dataRows;
            internal set
            {
                if (_dataRows == value)
                    return;
                _dataRows = value;
                OnPropertyChanged(nameof(DataRows));
            }
        }

        public string DataStream
        {
            get => _dataStream;
            internal set
            {
                if (_dataStream == value)
                    return;
                _dataStream = value;
                OnPropertyChanged(nameof(DataStream));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (_errorMessage == value)
                    return;
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
                OnPropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// A whitespace-only message counts as no error.
        /// </summary>
        public bool Error => !string.IsNullOrWhiteSpace(ErrorMessage);

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
