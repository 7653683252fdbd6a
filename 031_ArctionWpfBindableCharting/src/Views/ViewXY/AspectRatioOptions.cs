using System;
using System.Windows;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): whether an XY view keeps the
    /// ratio of its axes' scales.
    /// </summary>
    [Serializable]
    public class AspectRatioOptions : ChartNode
    {
        internal ViewAspectRatio m_aspectRatio = ViewAspectRatio.Off;

        public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register("AspectRatio", typeof(ViewAspectRatio), typeof(AspectRatioOptions),
            new PropertyMetadata(ViewAspectRatio.Off, AspectRatioChanged));

        private static void AspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AspectRatioOptions options = (AspectRatioOptions)d;
            if (options.m_aspectRatio == (ViewAspectRatio)e.NewValue)
                return;
            options.m_aspectRatio = (ViewAspectRatio)e.NewValue;
            options.InvalidateParent(0, null);
        }
    }
}
