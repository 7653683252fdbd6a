/*
 * Holds the view model shown in the main window's single content region and swaps it through
 * RegionHelper. Requests come either from RequestMainRegionNavigationEvent or from direct calls.
 * Each switch publishes MainRegionNavigatingEvent before ViewModel changes. The constructor
 * subscribes first and then shows the splash view model from the IoC container.
 */
using System;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Events;
using GalaSoft.MvvmLight.Ioc;

namespace EvtaTix.ViewModels
{
    public class MainWindowViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Private Fields

        private ViewModelBase _viewModel;

        #endregion Private Fields

        #region Properties

        public ViewModelBase ViewModel
        {
            get => _viewModel;

            private set
            {
                _viewModel = value;
                RaisePropertyChanged(nameof(ViewModel));
            }
        }

        #endregion Properties

        #region Constructors

        public MainWindowViewModel()
        {
            EventAggregator.GetEvent<RequestMainRegionNavigationEvent>().Subscribe(args => UpdateMainRegionContent(args.ViewModel, args.Callback));
            UpdateMainRegionContent(SimpleIoc.Default.GetInstance<SplashViewModel>());
        }

        #endregion Constructors

        #region Methods

        public void UpdateMainRegionContent(ViewModelBase proposed, Action<bool> callback)
        {
            // A null callback is replaced with a no-op, so RegionHelper always gets something to
            // invoke.
            callback = callback ?? (_ => { });

            RegionHelper.NavigateAsync(ViewModel, proposed, vm =>
            {
                EventAggregator.GetEvent<MainRegionNavigatingEvent>().Publish(vm);
                ViewModel = vm;
            }, callback);
        }

        /// <summary>
        /// Task-based wrapper: the returned task completes with the bool that the navigation
        /// callback reports.
        /// </summary>
        public Task<bool> UpdateMainRegionContent(ViewModelBase proposed)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // TrySetResult keeps a repeated callback from throwing on an already completed task.
            UpdateMainRegionContent(proposed, r => tcs.TrySetResult(r));
            return tcs.Task;
        }

        #endregion Methods
    }
}
