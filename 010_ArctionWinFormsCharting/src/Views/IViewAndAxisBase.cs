// Written for this build from its callers: ViewBase implements it (OnAxisDirty, explicitly).
namespace Arction.WinForms.Charting.Views
{
    /// <summary>A view that an axis tells when the axis has become dirty.</summary>
    internal interface IViewAndAxisBase
    {
        /// <summary>The axis has changed: the view marks itself dirty.</summary>
        void OnAxisDirty();
    }
}
