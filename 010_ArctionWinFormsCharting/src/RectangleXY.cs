namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: a rectangle in whole pixels that tells whether it is empty (the active area of an
    /// axis).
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
