/*
 * Backs the ECG review screen for one patient visit. OnNavigatedTo calls the controller's
 * window-position method, loads the visit's record from the repository and completes a task
 * source. GetDataForGraph waits on that task before decoding the record's ECG blob, so a graph can
 * request data before navigation has finished. Decoding also rebuilds the snapshot list. The
 * options command shows a modal dialog and raises GraphSettingsChanged only when it is confirmed.
 */
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Common.Utility;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Mvvm.Services;
using EvtaTix.Data;
using EvtaTix.Data.Repository;
using EvtaTix.Utility;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvtaTix.ViewModels
{
    public class ReviewViewModel : ViewModelBase
    {
        static readonly ILogger _logger = LogManager.GetLogger(typeof (ReviewViewModel));
        readonly Controller _controller;
        readonly IEcgDataRepository _repo;
        EcgBlobObject _blobObject;
        List<EcgSnapshotInfo> _snapshots;
        EcgSnapshotInfo _selectedSnapshot;
        PatientEcgRecord _record;
        /// <summary>
        /// Completed once, in OnNavigatedTo; GetDataForGraph awaits it so that Record is set before
        /// its EcgData is read.
        /// </summary>
        TaskCompletionSource<bool> _loadedTcs = new TaskCompletionSource<bool>();

        public ReviewViewModel(IEcgDataRepository repo, Controller controller)
        {
            _repo = repo;
            _controller = controller;
        }

        public event EventHandler GraphSettingsChanged;

        /// <summary>
        /// Must be set before navigation, because OnNavigatedTo passes it to the repository.
        /// </summary>
        public int PatientVisitID { get; set; }

        public List<EcgSnapshotInfo> Snapshots
        {
            get { return _snapshots; }
            private set
            {
                _snapshots = value;
                RaisePropertyChanged("Snapshots");
            }
        }

        public EcgSnapshotInfo SelectedSnapshot
        {
            get { return _selectedSnapshot; }
            set
            {
                _selectedSnapshot = value;
                RaisePropertyChanged("SelectedSnapshot");
            }
        }

        public PatientEcgRecord Record
        {
            get { return _record; }
            private set
            {
                _record = value;
                RaisePropertyChanged("Record");
            }
        }

        protected override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            _controller.GetWindowPosition(IsolatedStorageKey.ReviewWindowLocation);

            _logger.Debug(string.Format("Loading review screen for visit {0}", PatientVisitID));
            Record = _repo.GetEcg(PatientVisitID, true);
            _loadedTcs.SetResult(true);
        }

        protected override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            _controller.SaveWindowPosition(IsolatedStorageKey.ReviewWindowLocation);
        }

        public async Task<EcgBlobObject> GetDataForGraph()
        {
            // Returns at once if loading already finished; otherwise it resumes when OnNavigatedTo
            // calls SetResult.
            await _loadedTcs.Task;

            _blobObject = EcgBlobObject.FromBlob(Record.EcgData);
            BuildSnapshotList();

            return _blobObject;
        }

        void BuildSnapshotList()
        {
            // A null blob still yields an empty list, so bindings get a list rather than null.
            if (_blobObject == null)
            {
                Snapshots = new List<EcgSnapshotInfo>();
                return;
            }

            // Keeps one snapshot per sample index, sorted ascending: indexes 300, 100, 300 become
            // 100, 300.
            Snapshots = _blobObject.Snapshots
                .DistinctBy(b => b.SampleIndex)
                .OrderBy(b => b.SampleIndex)
                .ToList();
        }

        async void ConfigureOptionsAsync()
        {
            var opts = new OptionsViewModel();
            var ok = await PopupService.ShowModalAsync(opts, null);
            // A cancelled dialog leaves the graph settings unchanged and raises no event.
            if (!ok)
                return;

            if (GraphSettingsChanged != null)
                GraphSettingsChanged(this, new EventArgs());
        }

        RelayCommand _optionsCommand;
        public RelayCommand OptionsCommand
        {
            // Created on first access and reused afterwards.
            get { return _optionsCommand ?? (_optionsCommand = new RelayCommand(ConfigureOptionsAsync, false)); }
        }

    }
}
