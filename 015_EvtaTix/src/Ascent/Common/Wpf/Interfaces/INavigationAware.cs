using System.Threading.Tasks;

namespace EvtaTix.Ascent.Common.Wpf.Interfaces
{
    /// <summary>
    /// Content told when it is shown in a region or popup and when it leaves (see RegionHelper).
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Awaited before the content is shown.
        /// </summary>
        Task OnNavigatingToAsync();

        void OnNavigatedTo();

        void OnNavigatedFrom();
    }
}
