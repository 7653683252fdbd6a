using System;

namespace EvtaTix.Ascent.Common.Wpf.Interfaces
{
    /// <summary>
    /// Content asked whether it may be navigated away from; it answers through the callback.
    /// </summary>
    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(Action<bool> continuationCallback);
    }
}
