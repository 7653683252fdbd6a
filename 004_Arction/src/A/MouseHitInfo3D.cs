/*
 * Records one 3D mouse hit: the object involved, how far away the hit was, and the button pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace A
{
    [Description( "Mouse hit info for 3D." )]
    internal struct MouseHitInfo3D
    {
        [Description( "Object attached to mouse operation." )]
        public Object Target;

        [Description( "Hit distance." )]
        public Single Distance;

        /// <summary>
        /// MouseButtons is a flags enum, so this can hold several buttons at once.
        /// </summary>
        [Description( "The mouse button which was pressed." )]
        public MouseButtons Button;
    }
}
