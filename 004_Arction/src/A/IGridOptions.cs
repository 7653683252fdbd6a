/*
 * Defines the settings a chart grid exposes: whether it shows, its color, and its line pattern
 * with a scale. It also has hooks for passing property changes on and for attaching an owner node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Arction.LightningChartUltimate;

namespace A
{
    [Description( "Grid options." )]
    internal interface IGridOptions
    {
        void ChildPropertyChanged( Object relayer, Object source, UInt32 flags, String param );
        Boolean SetSubNodeOwners( IChartNode ownerNode );

        [Description( "Grid visible." )]
        Boolean Visible
        {
            get;
            set;
        }

        [Description( "Grid color." )]
        Color Color
        {
            get;
            set;
        }

        [Description( "Grid pattern." )]
        LinePattern Pattern
        {
            get;
            set;
        }

        [Description( "Pattern scale." )]
        Int32 PatternScale
        {
            get;
            set;
        }

        /// <summary>
        /// Any implementing class already meets this through Object.ToString, unless it overrides
        /// it.
        /// </summary>
        String ToString();
    }
}
