using System;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using Microsoft.Practices.Composite.Presentation.Events;

namespace EvtaTix.Events
{
    /// <summary>
    /// Asks the main window to show ViewModel; Callback gets the navigation result.
    /// </summary>
    public class RequestMainRegionNavigationEvent : CompositePresentationEvent<RequestMainRegionNavigationEventArgs>
    {
    }

    public class RequestMainRegionNavigationEventArgs : EventArgs
    {
        public ViewModelBase ViewModel { get; set; }

        public Action<bool> Callback { get; set; }
    }
}
