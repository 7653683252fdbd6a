using GalaSoft.MvvmLight.Command;

namespace EvtaTix.Ascent.Common.Wpf.Mvvm
{
    /// <summary>
    /// Popup view model with an accept and a cancel button: accepting calls OnAccepted and ends the
    /// interaction with success, cancelling calls OnCanceled and ends it without.
    /// </summary>
    public class ModalViewModelBase : InteractionViewModelBase
    {
        private RelayCommand _acceptCommand;
        private RelayCommand _cancelCommand;

        public RelayCommand AcceptCommand => _acceptCommand ?? (_acceptCommand = new RelayCommand(() =>
        {
            OnAccepted();
            EndInteraction(true);
        }, false));

        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(() =>
        {
            OnCanceled();
            EndInteraction();
        }, false));

        protected virtual void OnAccepted()
        {
            // A hook: the view models that act here override it.
        }

        protected virtual void OnCanceled()
        {
            // A hook: the view models that act here override it.
        }
    }
}
