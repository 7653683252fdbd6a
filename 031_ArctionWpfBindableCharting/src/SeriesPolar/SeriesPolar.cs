using System;

namespace Arction.Wpf.BindableCharting.SeriesPolar
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point-line series of a
    /// polar view, held in a PointLineSeriesPolarCollection.
    /// </summary>
    [Serializable]
    public class PointLineSeriesPolar : ChartNode
    {
        public PointLineSeriesPolar()
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): an area series of a polar
    /// view, held in an AreaSeriesPolarCollection.
    /// </summary>
    [Serializable]
    public class AreaSeriesPolar : ChartNode
    {
        public AreaSeriesPolar()
        {
        }
    }
}
