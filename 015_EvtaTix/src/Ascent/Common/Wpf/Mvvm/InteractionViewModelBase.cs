using System.Threading.Tasks;

namespace EvtaTix.Ascent.Common.Wpf.Mvvm
{
    /// <summary>
    /// View model shown in a popup: the popup registers a completion source and closes once the
    /// interaction ends; its task gives the result (true when the interaction succeeded).
    /// </summary>
    public class InteractionViewModelBase : ViewModelBase
    {
        private TaskCompletionSource<bool> _interactionTaskCompletionSource;

        public Task<bool> InteractionTask => _interactionTaskCompletionSource?.Task;

        public void RegisterInteractionTaskCompletionSource(TaskCompletionSource<bool> taskCompletionSource)
        {
            _interactionTaskCompletionSource = taskCompletionSource;
        }

        /// <summary>
        /// Ends the interaction without success; a second end changes nothing.
        /// </summary>
        public virtual void EndInteraction()
        {
            EndInteraction(false);
        }

        public void EndInteraction(bool result)
        {
            _interactionTaskCompletionSource?.TrySetResult(result);
        }
    }
}
