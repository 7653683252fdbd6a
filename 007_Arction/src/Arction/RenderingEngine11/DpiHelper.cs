using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine11
{
    /// <summary>The DPI scale the engine was given (SetDpiFactor); text is measured and placed with it.</summary>
    internal static class DpiHelper
    {
        internal static PointFloat DpiFactor = new PointFloat(1f, 1f);
        internal static bool DpiAware;

        internal static float DpiXFactor => DpiFactor.X;
        internal static float DpiYFactor => DpiFactor.Y;
    }

    internal static class DebugHelper
    {
        /// <summary>Gives a resource the debug name of the resource it was made from.</summary>
        internal static void SetDebugName(SharpDX.Direct3D11.DeviceChild resource, SharpDX.Direct3D11.DeviceChild source)
        {
            if (resource != null && source != null)
                resource.DebugName = source.DebugName;
        }
    }

    /// <summary>Relations of a cached text layout; the engine creates none, it only releases the field.</summary>
    internal class Relation2DStore : System.IDisposable
    {
        public void Dispose()
        {
            // It holds no relations (the engine creates none), so there is nothing to release.
        }
    }
}
