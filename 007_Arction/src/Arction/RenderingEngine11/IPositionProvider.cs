/*
 * Lets any implementer expose a readable and writable 3D position vector.
 */
using SharpDX;

namespace Arction.RenderingEngine11
{
    internal interface IPositionProvider
    {
        Vector3 Position { get; set; }
    }
}
