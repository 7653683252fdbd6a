// tgkxa and gwuih are RenderingEngine11_Extension under its obfuscated names; each member below is the readable
// extension method of the same place in the class (mhvqb is the first, SequenceEqual).
global using tgkxa = Arction.RenderingEngine11.RenderingEngine11_Extension;
global using gwuih = Arction.RenderingEngine11.RenderingEngine11_Extension;

using Arction.RenderingDefinitions;
using SharpDX.Direct3D11;

namespace Arction.RenderingEngine11
{
    static partial class RenderingEngine11_Extension
    {
        internal static int qgvpa(SharedFont font) => font.GetFontStoreId();
        internal static int mhvra(SharedFont font) => font.GetFontStoreId();
        internal static DepthStencilStateDescription mhvrf(DepthStencilState state) => state.GetDescription();
        internal static RectangleRD mhvqn(RectangleRD rectangle, PointFloat dpiFactor) => rectangle.Divide(dpiFactor);
        internal static RectangleRD mhvqo(RectangleRD rectangle, PointFloat dpiFactor) => rectangle.Multiply(dpiFactor);
        internal static float mhvqp(float value, PointFloat dpiFactor, bool horizontal) => value.Multiply(dpiFactor, horizontal);
        internal static float mhvqr(float value, PointFloat dpiFactor, bool horizontal) => value.Divide(dpiFactor, horizontal);
    }
}
