using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A point stretched to an aspect ratio (the 3D view's zoom to fit), written for this build from that caller.
    /// </summary>
    public partial class MathRoutines
    {
        /// <summary>The point's X made its Y times the aspect ratio (width over height).</summary>
        internal static void ScalePointToAspectRatio(ref PointFloat point, float aspectRatio)
        {
            point.X = point.Y * aspectRatio;
        }
    }
}
