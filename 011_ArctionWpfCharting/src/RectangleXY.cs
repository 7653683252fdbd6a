// Written from its callers (titles' DrawRectangle, the axis' GetActiveAxisArea, the label locator): a rectangle in
// screen pixels.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Rectangle in screen pixels.
    /// </summary>
    public struct RectangleXY
    {
        /// <summary>Left edge.</summary>
        public int X;
        /// <summary>Top edge.</summary>
        public int Y;
        /// <summary>Width.</summary>
        public int Width;
        /// <summary>Height.</summary>
        public int Height;
        /// <summary>Whether the rectangle is empty (set by its maker).</summary>
        public bool IsEmpty;

        /// <summary>Left edge.</summary>
        public int Left { get { return X; } }
        /// <summary>Top edge.</summary>
        public int Top { get { return Y; } }
        /// <summary>Right edge.</summary>
        public int Right { get { return X + Width; } }
        /// <summary>Bottom edge.</summary>
        public int Bottom { get { return Y + Height; } }
    }
}
