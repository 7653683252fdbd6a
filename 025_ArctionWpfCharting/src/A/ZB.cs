// Written from its callers (LineStyle.KBB and LineStyle3D.KBB: the line's joint effect the drawing code passes to the
// engine as its LineJointMitering; C is the plain one the legend icons are built with).
using Arction.RenderingDefinitions;

namespace A
{
    internal sealed class ZB
    {
        /// <summary>Plain lines: no joint effect.</summary>
        internal static readonly ZB C = new ZB(LineJointMitering.None);

        /// <summary>The joint the engine draws.</summary>
        internal readonly LineJointMitering Mitering;

        internal ZB(LineJointMitering mitering)
        {
            Mitering = mitering;
        }

        /// <summary>The effect as the engine's joint mode (none for no effect).</summary>
        public static implicit operator LineJointMitering(ZB effect)
        {
            return effect == null ? LineJointMitering.None : effect.Mitering;
        }
    }
}
