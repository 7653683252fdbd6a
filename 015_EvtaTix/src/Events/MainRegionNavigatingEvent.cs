using EvtaTix.Ascent.Common.Wpf.Mvvm;
using Microsoft.Practices.Composite.Presentation.Events;

namespace EvtaTix.Events
{
    /// <summary>
    /// Published with the view model that is about to become the main window's content.
    /// </summary>
    public class MainRegionNavigatingEvent : CompositePresentationEvent<ViewModelBase>
    {
    }
}
