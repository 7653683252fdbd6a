/*
 * Lets any implementer expose a readable and writable 3D direction vector.
 */
using SharpDX;

namespace Arction.RenderingEngine11
{
    internal interface IDirectionProvider
    {
        Vector3 Direction { get; set; }
    }
}
