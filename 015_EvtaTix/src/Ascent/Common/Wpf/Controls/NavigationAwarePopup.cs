/*
 * Ties a WPF popup's open and close to a view model's interaction. Opening registers a new task
 * completion source with the bound ViewModel, starts a background wait on its InteractionTask that
 * closes the popup when the task finishes, and calls OnNavigatedTo. Closing calls OnNavigatedFrom
 * and EndInteraction on the view model captured at open time, then forgets it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using EvtaTix.Ascent.Common.Wpf.Mvvm;

namespace EvtaTix.Ascent.Common.Wpf.Controls
{
    public class NavigationAwarePopup : Popup
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(InteractionViewModelBase),
           typeof(NavigationAwarePopup), new PropertyMetadata(null));

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            if (ViewModel == null) return;
            var vm = ViewModel;
            // Captured so that OnClosed works with the view model that was opened, even if
            // ViewModel has been rebound in the meantime.
            _initialViewModel = vm;
            var navAware = ViewModel as Interfaces.INavigationAware;
            var tcs = new TaskCompletionSource<bool>();
            ViewModel.RegisterInteractionTaskCompletionSource(tcs);

            Task.Run(async () =>
            {
                await vm.InteractionTask;
                // The wait runs on a pool thread, so IsOpen has to be set through the popup's
                // dispatcher.
                Dispatcher.Invoke(()=>IsOpen = false);
            });

            navAware?.OnNavigatedTo();

            _interactionTask = ViewModel.InteractionTask;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            var navAware = _initialViewModel as Interfaces.INavigationAware;
            navAware?.OnNavigatedFrom();
            _initialViewModel?.EndInteraction();
            _interactionTask = null;
            _initialViewModel = null;
        }

        public InteractionViewModelBase ViewModel
        {
            get { return (InteractionViewModelBase)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private Task<bool> _interactionTask;
        private InteractionViewModelBase _initialViewModel;
    }
}
