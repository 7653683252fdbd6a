namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Base of the three-dimensional views (3D, 3D pie).
    /// </summary>
    public abstract class View3DBase : ViewBase
    {
        protected View3DBase()
        {
        }

        protected View3DBase(LightningChart owner)
            : base(owner)
        {
        }
    }
}
