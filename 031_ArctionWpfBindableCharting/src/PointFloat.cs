using System;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's own point of two
    /// floats (the rendering engine has one of its own, Arction.RenderingDefinitions.PointFloat; a value of either
    /// converts to the other).
    /// </summary>
    [Serializable]
    public struct PointFloat
    {
        public float X;
        public float Y;

        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator Arction.RenderingDefinitions.PointFloat(PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
        }

        public static implicit operator PointFloat(Arction.RenderingDefinitions.PointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's own size of two
    /// floats.
    /// </summary>
    [Serializable]
    public struct SizeFloat
    {
        public float Width;
        public float Height;

        public SizeFloat(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's own point of two
    /// integers.
    /// </summary>
    [Serializable]
    public struct PointInt
    {
        public int X;
        public int Y;

        public PointInt(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's own size of two
    /// integers.
    /// </summary>
    [Serializable]
    public struct SizeInt
    {
        public int Width;
        public int Height;

        public SizeInt(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
