// Written from its callers (the Smith grid options' SetTips): the grid line nodes of custom Smith grid lines,
// grouped by the part of the impedance they keep constant.
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// The part of the impedance a Smith grid line keeps constant.
    /// </summary>
    internal enum AxisType
    {
        Real = 0,
        Imaginary = 1
    }

    internal static class AxisTypeExtensions
    {
        /// <summary>Index of the line group of the type.</summary>
        internal static int Index(this AxisType type)
        {
            return (int)type;
        }
    }

    /// <summary>
    /// Root of the Smith grid line nodes of an axis.
    /// </summary>
    internal class GridOptionsRoot
    {
        internal AxisSmith Axis;
        internal double Value;
        internal GridOptionsNode[] gridValSets;
        internal List<GridOptionsNode>[] GridOptionTips = new List<GridOptionsNode>[] { new List<GridOptionsNode>(), new List<GridOptionsNode>() };

        internal GridOptionsRoot(AxisSmith axis, double value)
        {
            Axis = axis;
            Value = value;
        }
    }

    /// <summary>
    /// A Smith grid line node: its type, its (normalized) value, its options and the length of its label.
    /// </summary>
    internal class GridOptionsNode
    {
        internal GridOptionsRoot Root;
        internal AxisType Type;
        internal GridOptionsNode Parent;
        internal double Value;
        internal GridOptionsRound Options;
        internal int StringLength;

        internal GridOptionsNode(GridOptionsRoot root, AxisType type, GridOptionsNode parent, double value)
        {
            Root = root;
            Type = type;
            Parent = parent;
            Value = value;
        }

        /// <summary>Length of the value's label text.</summary>
        internal void CalcStrLen()
        {
            StringLength = Value.ToString("G4").Length;
        }
    }
}
