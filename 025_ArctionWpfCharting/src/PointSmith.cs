// Written from its callers (the Smith view, axis, grid and data cursor).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Point in Smith chart values: real and imaginary part of an impedance.
    /// </summary>
    [Serializable]
    [Description("Point in Smith values.")]
    public class PointSmith : PointRound
    {
        public PointSmith()
        {
        }
    }
}
