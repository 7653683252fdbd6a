// Written for this build from its callers (GridOptionsSmith.CalcAutoGridlines): a grid line of an axis kept as a
// value divided by the axis's reference value, with the grid options it is drawn with, and the store of such lines
// per orientation.
using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>The direction a grid line runs in.</summary>
    internal enum AxisOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>The grid lines of one axis, per orientation.</summary>
    internal class NormalizedLineStorage
    {
        internal object Axis;
        internal int Level;
        internal NormalizedLine[] Ticks;
        internal List<NormalizedLine>[] Gridlines = { new List<NormalizedLine>(), new List<NormalizedLine>() };

        internal NormalizedLineStorage(object axis, int level)
        {
            Axis = axis;
            Level = level;
        }
    }

    /// <summary>A grid line at a normalized value.</summary>
    internal class NormalizedLine
    {
        internal NormalizedLineStorage Storage;
        internal AxisOrientation Orientation;
        internal object Tag;
        internal double Value;
        internal object m_gridOptions;

        internal NormalizedLine(NormalizedLineStorage storage, AxisOrientation orientation, object tag, double value)
        {
            Storage = storage;
            Orientation = orientation;
            Tag = tag;
            Value = value;
        }

        /// <summary>The value comes normalized from the axis (NormImg/NormReal); nothing more to do.</summary>
        internal void NormalizeValues()
        {
            // The axis gave the value already normalized (NormImg/NormReal); nothing is left to divide.
        }
    }

    public static partial class ExtensionsClass
    {
        /// <summary>The orientation's slot in NormalizedLineStorage.Gridlines.</summary>
        internal static int GetIndex(this AxisOrientation orientation)
        {
            return (int)orientation;
        }
    }
}
