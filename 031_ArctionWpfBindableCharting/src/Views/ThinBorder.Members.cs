namespace Arction.Wpf.BindableCharting.Views
{
    /// <summary>
    /// Written for this build from its callers: the name the bindable chart's frame gives CHC (the rest of the
    /// class is 034's ThinBorder.cs).
    /// </summary>
    public partial class ThinBorder
    {
        /// <summary>
        /// Whether the border is drawn around the graph area.
        /// </summary>
        internal bool IsBorder()
        {
            return CHC();
        }
    }
}
