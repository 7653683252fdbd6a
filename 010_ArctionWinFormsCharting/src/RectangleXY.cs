namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A rectangle in screen pixels as the legend boxes and axes of another build hand it out (written for this
    /// build from those callers): position, size and whether it is empty (set by whoever fills it).
    /// </summary>
    public struct RectangleXY
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public bool IsEmpty;
    }
}
