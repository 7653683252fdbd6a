/*
 * Main window that takes its Topmost state from saved settings and sends every close through
 * region navigation, so the current view model can veto it.
 */
using System.ComponentModel;
using System.Windows;
using EvtaTix.Ascent.Common.Wpf.Controls;
using EvtaTix.ViewModels;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Utility;

namespace EvtaTix.Views
{
    public partial class MainWindow : WindowBase
    {
        #region Private Fields

        private bool _closeApplicationApproved;

        #endregion Private Fields

        #region Constructors

        public MainWindow()
        {
            InitializeComponent();
            Topmost = LocalAppSettings.Current.KeepOnTop;
        }

        #endregion Constructors

        #region Methods

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (_closeApplicationApproved) return;

            if (!(DataContext is MainWindowViewModel viewModel)) return;

            // The first close is cancelled, and the region is navigated to null so the current
            // view model, e.g. a busy connection view, can refuse.
            e.Cancel = true;

            viewModel.UpdateMainRegionContent(null, async result =>
            {
                if (!result) return;
                // The flag is set before Close is queued, so the second OnClosing returns early
                // and the window really closes.
                _closeApplicationApproved = true;
                await RootDispatcherFetcher.RootDispatcher.BeginInvoke(Close);
            });
        }

        #endregion Methods
    }
}
