using System;

namespace Arction.Wpf.BindableCharting.Series3D
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): one value of a 3D bar series,
    /// gathered into the 3D bar groups.
    /// </summary>
    [Serializable]
    public struct BarSeriesValue3D
    {
    }
}
