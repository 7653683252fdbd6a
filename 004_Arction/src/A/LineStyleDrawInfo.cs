/*
 * Carries two primitive counts for drawing a styled line, one for the line and one for its joints.
 */
using System.ComponentModel;

namespace A
{
    [Description( "Line style draw data info." )]
    internal struct LineStyleDrawInfo
    {
        [Description( "Primitive count for line." )]
        public int LinePrimitiveCount;

        [Description( "Primitive count for joint." )]
        public int JointPrimitiveCount;
    }
}
