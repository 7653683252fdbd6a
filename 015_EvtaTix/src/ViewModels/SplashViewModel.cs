/*
 * Offers a configure command that opens a new ConnectionViewModel as a modal popup each time it
 * runs.
 */
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Ascent.Common.Wpf.Mvvm.Services;
using GalaSoft.MvvmLight.Command;

namespace EvtaTix.ViewModels
{
    public class SplashViewModel : InteractionViewModelBase
    {
        #region Private Fields

        private RelayCommand _configureCommand;

        #endregion Private Fields

        #region Command Implementations

        /// <summary>
        /// Created on first access; each execution builds a fresh connection view model, so no
        /// state carries over from earlier popups.
        /// </summary>
        public RelayCommand ConfigureCommand => _configureCommand ?? (_configureCommand = new RelayCommand(async () =>
                                                                                           await PopupService.ShowModalAsync(new ConnectionViewModel())));

        #endregion Command Implementations
    }
}
