using System;
using System.IO;
using System.Linq;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Units;

namespace BRANELOR.Cyrarex.DataModels.FileModels
{
    /// <summary>
    /// A keyword file and its parsed content. The model follows the file: when the file changes
    /// on disk it is read again, until PauseSynchronization; Load reads it on request.
    /// </summary>
    public class KeywordFileDM : UnManagedFileDM
    {
        private FileSystemWatcher _watcher;

        public KeywordFileDM(string fileName)
            : base(fileName)
        {
            Load();

            _watcher = new FileSystemWatcher(Folder, Name);
            _watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
            _watcher.Changed += OnFileChanged;
            _watcher.Created += OnFileChanged;
            _watcher.EnableRaisingEvents = true;
        }

        public string FileName
        {
            get { return FullName; }
        }

        /// <summary>
        /// The file's content, in the unit system its extension names; null while the file is
        /// missing.
        /// </summary>
        public KeywordFileStorage Storage { get; private set; }

        public void Load()
        {
            if (!File.Exists(FullName))
            {
                Storage = null;
                return;
            }
            var lines = File.ReadAllLines(FullName).Select(l => new Tuple<string, bool>(l, false)).ToList();
            Storage = KeywordParser.KeywordFileStorageFromText(lines, Dimensions.UnitSystemFromFileName(FullName));
            SendPropertyChanged("Storage");
        }

        /// <summary>
        /// Stops reading the file again when it changes; the owner calls Load itself.
        /// </summary>
        public void PauseSynchronization()
        {
            _watcher.EnableRaisingEvents = false;
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            Load();
            Touch();
        }

        protected override void OnDispose()
        {
            _watcher.Dispose();
        }
    }
}
