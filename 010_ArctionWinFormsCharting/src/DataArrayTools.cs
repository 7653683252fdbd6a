using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Copies of the arrays a series' draw data is built from, written for this build from its callers (a copy is
    /// kept so that later changes to the series' arrays do not reach the kept draw data). Null copies to null.
    /// </summary>
    internal static class DataArrayTools
    {
        internal static PointFloat[] CopyPoints(PointFloat[] points)
        {
            return points == null ? null : (PointFloat[])points.Clone();
        }

        internal static int[] CopyIndices(int[] indices)
        {
            return indices == null ? null : (int[])indices.Clone();
        }
    }
}
