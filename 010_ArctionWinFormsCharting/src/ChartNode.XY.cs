using System;

namespace Arction.WinForms.Charting
{
    /// <summary>Written from the callers of the XY group (010's HighLowSeries).</summary>
    public partial class ChartNode
    {
        /// <summary>Attaches the node to the new owner (the axis drag nib and its size override it to pass it on).</summary>
        /// <summary>Setting the owner from a node of this build (the XY nodes pass themselves on to their
        /// sub-nodes); tells whether anything changed.</summary>
        internal virtual bool SetOwner(IChartNode owner)
        {
            return YEC(owner as global::A.JE);
        }

        /// <summary>The theme changed: a node passes it to its sub-nodes; tells whether anything changed (a node
        /// without themed parts changes nothing).</summary>
        internal virtual bool OnThemeChanged(PropertyTheme theme)
        {
            // ChartNode has no themed parts; the fills and the Smith grid options override it for theirs.
            return false;
        }

        internal virtual bool HandleOwnerBackReferences(IChartNode newOwner)
        {
            return YEC(newOwner as global::A.JE);
        }

        /// <summary>
        /// Sets a sub-node field: the old node is disposed when another one takes its place, the new one is attached to
        /// the owner, and null makes a default one through create (010's HighLowSeries sets its styles so).
        /// </summary>
        internal static void Set<T>(ref T field, T value, ChartNode owner, Action create) where T : ChartNode
        {
            if (field != null && !ReferenceEquals(field, value))
                field.Dispose();
            field = value;
            if (field != null)
                field.YEC(owner);
            else if (create != null)
                create();
        }
    }
}
