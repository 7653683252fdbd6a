/*
 * Shared base for the view models. It keeps the region manager, the user session and the message
 * service from its constructor, and pulls the event aggregator and the logger from the service
 * locator. Views call OnLoaded to raise Loaded. As a navigation target it always accepts reuse,
 * and on each arrival it resets the "StatusRegion" so that only its first view stays active. Busy
 * state is published on the aggregator rather than stored.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using System;
    using System.Linq;
    using Microsoft.Practices.ServiceLocation;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using Prism.Regions;
    using NorvaDor.Dsmps.Common;
    using NorvaDor.Dsmps.Common.Logger;
    using NorvaDor.Dsmps.Desktop.Infrastructure.EventAggregator;
    using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
    
    public class BaseViewModel : BindableBase, INavigationAware {
        private readonly IRegionManager _regionManager;
        
        private readonly IUserSession _userSession;
        
        private readonly IMessageService _messageService;
        
        private readonly IApplicationLogger _logger;
        
        public event System.EventHandler Loaded;
        
        public event System.EventHandler NavigateTo;
        
        public IEventAggregator EventAggregator {
            get;
            set;
        }
        
        public BaseViewModel(IRegionManager regionManager, IUserSession userSession, IMessageService messageService) {
            this._regionManager = regionManager;
            this._userSession = userSession;
            this._messageService = messageService;
            // ServiceLocator.Current must already be configured before any view model is built, or
            // these lookups fail in the constructor.
            this.EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            this._logger = ServiceLocator.Current.GetInstance<IApplicationLogger>();
        }
        
        public IRegionManager RegionManager {
            get {
                return this._regionManager;
            }
        }
        
        public IUserSession UserSession {
            get {
                return this._userSession;
            }
        }
        
        public IApplicationLogger Logger {
            get {
                return this._logger;
            }
        }
        
        /// <summary>
        /// Raises Loaded only when there are subscribers; BaseView and BaseWindowView call it from
        /// their WPF Loaded handlers.
        /// </summary>
        public void OnLoaded() {
            if ((this.Loaded != null)) {
                this.Loaded(this, new EventArgs());
            }
        }
        
        public void OnNavigateTo() {
            if ((this.NavigateTo != null)) {
                this.NavigateTo(this, new EventArgs());
            }
        }
        
        public void ShowMessage(string message) {
            this._messageService.SendMessage(message);
        }
        
        /// <summary>
        /// Write-only: each assignment publishes an IsBusyEvent with the value to all subscribers
        /// and keeps no state, so nothing can be read back.
        /// </summary>
        public bool IsBuisy {
            set {
                this.EventAggregator.GetEvent<IsBusyEvent>().Publish(value);
            }
        }
        
        /// <summary>
        /// Returns true unconditionally, whatever the session holds.
        /// </summary>
        public bool IsAuthenticated {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// First deactivates every view in "StatusRegion", then activates the first one if there is
        /// one. With views A and B, only A ends active; with no views, nothing changes.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext) {
            foreach (var view in this._regionManager.Regions["StatusRegion"].Views) {
                this._regionManager.Regions["StatusRegion"].Deactivate(view);
            }
            var viewToActivate = this._regionManager.Regions["StatusRegion"].Views.FirstOrDefault();
            if (viewToActivate != null) {
                this._regionManager.Regions["StatusRegion"].Activate(viewToActivate);
            }
        }
        
        /// <summary>
        /// Returning true makes the region reuse an existing instance for any navigation request
        /// instead of creating a new one.
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext) {
            return true;
        }
        
        public virtual void OnNavigatedFrom(NavigationContext navigationContext) {

        }
    }
}
