// Written from its callers (011's chart event marker placement): the rectangle a moving (animated) marker sweeps, so
// that markers overlapping it are placed anew.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class AnimationMovementProperty
    {
        internal RectangleRD rect;
    }
}
