using System;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common.Wpf.Interfaces;

namespace EvtaTix.Ascent.Common.Wpf.Mvvm
{
    /// <summary>
    /// View model that a region or popup navigates to and from (see RegionHelper). By default it is
    /// always willing to be navigated away from.
    /// </summary>
    public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IConfirmNavigationRequest
    {
        public virtual Task OnNavigatingToAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual void OnNavigatedTo()
        {
            // A hook: the view models that act here override it.
        }

        protected virtual void OnNavigatedFrom()
        {
            // A hook: the view models that act here override it.
        }

        /// <summary>
        /// Answers a navigation request: the callback gets true to let the navigation go on.
        /// </summary>
        protected virtual void ConfirmNavigationCallback(Action<bool> callback)
        {
            callback(true);
        }

        void INavigationAware.OnNavigatedTo()
        {
            OnNavigatedTo();
        }

        void INavigationAware.OnNavigatedFrom()
        {
            OnNavigatedFrom();
        }

        void IConfirmNavigationRequest.ConfirmNavigationRequest(Action<bool> continuationCallback)
        {
            ConfirmNavigationCallback(continuationCallback);
        }
    }
}
