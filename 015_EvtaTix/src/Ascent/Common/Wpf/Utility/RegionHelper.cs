namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    using System;
    using EvtaTix.Ascent.Common.Wpf.Interfaces;
    using EvtaTix.Ascent.Common.Wpf.Mvvm;

    /// <summary>
    /// Provide functionality for the custom events implement such as NavigateAsync in a Prism program.
    /// There is no strict rule to tell which library/assembly the events should be defined, consider
    /// centralize the implementing the easier collaboratioon, keep the namespace 
    /// independ by providing static methods in a class called helper.
    /// </summary>
    /// <devdoc>Perhaps, we can consider to implement a extension function of ViewModelBase class.</devdoc>
    public static class RegionHelper
    {
        /// <summary>
        /// Navigates the asynchronous to a new proposed <strong>content</strong>,
        /// in a specific manner which defined by the customer in the updateRegionAction.
        /// In facts, it accepts two content view models (no actual content views associated to it),
        /// firstly checks whether the original view is accepting to be navigated from, 
        /// then the proposed view is accepting to be navigated to; that means two levels of checking
        /// that considering on the users operational context.
        /// </summary>
        /// <param name="originalRegionContent">Not null if the region is replacing its content, otherwise the region is being initially populated for the first time.</param>
        /// <param name="proposedRegionContent">The proposed region content.</param>
        /// <param name="updateRegionAction">The update region action callback, to update the new proposed content.</param>
        /// <param name="navigationResultCallback">The navigation result callback indicates the result of the navigation.</param>
        /// <devdoc>Forego should use the ExecuteNavigateAsync interface method in its class, considering shared logic in both sides.</devdoc>
        public static async void NavigateAsync(
            ViewModelBase originalRegionContent, 
            ViewModelBase proposedRegionContent, 
            Action<ViewModelBase> updateRegionAction, 
            Action<bool> navigationResultCallback)
        {
            // A null callback becomes a no-op. Because the method is async void, this callback is
            // the only way a caller learns the outcome.
            navigationResultCallback = navigationResultCallback ?? (_ => { });

            // With no current content, the region is populated directly, with no confirmation and
            // no OnNavigatedFrom. Otherwise the current content must implement both
            // IConfirmNavigationRequest and INavigationAware, since it is cast directly.
            if (originalRegionContent == null)
            {
                // if this region is initially populated, populate this region with the proposed region content.
                var proposedAwareContent = proposedRegionContent as INavigationAware;
                if (proposedAwareContent != null)
                {
                    // Awaited before updateRegionAction so the new content finishes preparing
                    // before it is shown. OnNavigatedTo follows the update.
                    await proposedAwareContent.OnNavigatingToAsync();
                }

                updateRegionAction(proposedRegionContent);

                if (proposedAwareContent != null)
                {
                    proposedAwareContent.OnNavigatedTo();
                }

                navigationResultCallback(true);

                return;
            }

            // ask the original region content whether this navigation is being cancelled.
            ((IConfirmNavigationRequest)originalRegionContent).ConfirmNavigationRequest(async result =>
            {
                // check to see if the current view wants to allow navigation request
                if (!result)
                {
                    // navigation cancelled
                    navigationResultCallback(false);

                    // On refusal neither OnNavigatedFrom nor updateRegionAction runs, so the
                    // region keeps its current content.
                    return;
                }

                ((INavigationAware)originalRegionContent).OnNavigatedFrom();
                
                // ask the proposedRegionContent view model navigating if it wants to get the content finally.
                var newAwareContent = proposedRegionContent as INavigationAware;
                if (newAwareContent != null)
                {
                    // Same order as first population: prepare, swap in, notify, and only then
                    // report success.
                    await newAwareContent.OnNavigatingToAsync();
                }

                // update the content by do the option customized by the customer.
                updateRegionAction(proposedRegionContent);

                if (newAwareContent != null)
                {
                    newAwareContent.OnNavigatedTo();
                }

                // finally, content switching happened.
                navigationResultCallback(true);
            });
        }
    }
}
