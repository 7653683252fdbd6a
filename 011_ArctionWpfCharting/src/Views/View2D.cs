namespace Arction.Wpf.Charting.Views
{
    /// <summary>
    /// Base of the two-dimensional views (XY, polar, Smith).
    /// </summary>
    public abstract class View2D : ViewBase
    {
        /// <summary>
        /// Kind of object a mouse action hits.
        /// </summary>
        public enum ObjectType
        {
            Axis = 0,
            Series = 1,
            LegendBox = 2,
            Sectors = 3
        }

        protected View2D()
        {
        }

        protected View2D(LightningChart owner)
            : base(owner)
        {
        }
    }
}
