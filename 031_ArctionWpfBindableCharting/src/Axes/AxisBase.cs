using System;

namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the axis bases are in no part of the tree): the base of the
    /// chart's axes, which the axis events carry.
    /// </summary>
    [Serializable]
    public abstract class AxisBase : ChartNode
    {
        protected AxisBase()
        {
        }

        protected AxisBase(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers: the base of the axes of round (polar and Smith) views.
    /// </summary>
    [Serializable]
    public abstract class AxisRoundBase : AxisBase
    {
    }

    /// <summary>
    /// Written for this build from its callers: the base of a polar view's axes.
    /// </summary>
    [Serializable]
    public abstract class AxisPolarBase : AxisRoundBase
    {
    }

    /// <summary>
    /// Written for this build from its callers: the base of a Smith view's axes.
    /// </summary>
    [Serializable]
    public abstract class AxisSmithBase : AxisRoundBase
    {
    }
}
