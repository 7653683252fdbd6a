namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A size in doubles (written from its caller: the margins a bordered title keeps around its text, NaN while
    /// not yet measured).
    /// </summary>
    internal struct SizeDouble2D
    {
        internal double Width;
        internal double Height;

        internal SizeDouble2D(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }
}
