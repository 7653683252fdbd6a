using System;
using System.Windows;
using System.Windows.Input;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of the chart objects
    /// the mouse can point at and highlight. I is the highlight state the last mouse event left, J the one before
    /// it.
    /// </summary>
    [Serializable]
    public abstract class MouseItemBase : ChartNode
    {
        [NonSerialized]
        internal int I;
        [NonSerialized]
        internal int J;

        protected MouseItemBase()
        {
        }

        protected MouseItemBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Whether the point x, y (in pixels, or in device-independent units with useDIP) is over the object.
        /// </summary>
        public virtual bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // An object with no shape of its own is under no point; the types that keep one (PolygonSeries) override this.
            return false;
        }

        /// <summary>
        /// A mouse event over the chart: the object is highlighted (I = 1) while the mouse is over it. Returns
        /// whether the event was taken here (another object's capture, bHasCaptured, keeps it from this one).
        /// </summary>
        internal virtual bool EEC(MouseEventArgs e, MouseEventType type, global::A.GC point, bool repaint, bool bMouse, bool bHasCaptured)
        {
            J = I;
            LightningChartUltimate chart = RootNode;
            bool over = false;
            if (chart != null && e != null && !bHasCaptured)
            {
                Point position = e.GetPosition(chart);
                over = IsMouseOver((int)position.X, (int)position.Y, true);
            }
            I = over ? 1 : 0;
            return over;
        }

        /// <summary>
        /// The change callback of the read-only dependency properties: a value set from outside is put back.
        /// </summary>
        internal static void ReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is MouseItemBase item) || item.m_bSettingReadOnly)
                return;
            item.m_bSettingReadOnly = true;
            d.SetCurrentValue(e.Property, e.OldValue);
            item.m_bSettingReadOnly = false;
        }

        [NonSerialized]
        private bool m_bSettingReadOnly;

        /// <summary>
        /// Turns a point in device-independent units into pixels of the screen's resolution.
        /// </summary>
        internal static void QIC(ref int x, ref int y)
        {
            PresentationSource source = null;
            double scaleX = 1, scaleY = 1;
            if (Application.Current != null && Application.Current.MainWindow != null)
                source = PresentationSource.FromVisual(Application.Current.MainWindow);
            if (source != null && source.CompositionTarget != null)
            {
                scaleX = source.CompositionTarget.TransformToDevice.M11;
                scaleY = source.CompositionTarget.TransformToDevice.M22;
            }
            x = (int)Math.Round(x * scaleX);
            y = (int)Math.Round(y * scaleY);
        }
    }
}
