/*
 * Interaction view model that adds no members to its base class.
 */
using EvtaTix.Ascent.Common.Wpf.Mvvm;

namespace EvtaTix.ViewModels
{
    public class DebuggingViewModel : InteractionViewModelBase
    {
    }
}
