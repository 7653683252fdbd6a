namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers: the member of the point style that its shape property calls (the
    /// rest of the class is 034's PointShapeStyleBase.cs).
    /// </summary>
    public partial class PointShapeStyleBase<SHAPE>
    {
        /// <summary>
        /// Stores the shape (sized by its image when it is a bitmap); the caller asks for the redraw.
        /// </summary>
        internal void SetShape(SHAPE shape)
        {
            SetShapeSafe(shape);
        }
    }
}
