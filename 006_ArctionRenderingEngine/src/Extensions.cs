using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine
{
    public static class Extensions
    {
        public static Size2F ToSize2F(this PointFloat source)
        {
            return new Size2F(source.X, source.Y);
        }
    }
}
