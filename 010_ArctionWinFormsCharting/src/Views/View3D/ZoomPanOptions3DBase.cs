// Written for this build from its callers (the 3D views read their zoom, pan and rotation settings through it;
// ZoomPanOptions3D and ZoomPanOptionsPie3D derive from it): no file of the tree declares it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// The zoom, pan and rotation settings that the 3D views share.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public class ZoomPanOptions3DBase : ChartNode
    {
        internal double m_dPanSensitivity = 1.0;
        internal double m_dRotationSensitivity = 1.0;

        /// <summary>
        /// Factor applied per zoom step. The setter keeps it at 0.001 or above.
        /// </summary>
        internal double m_dZoomFactor = 1.1;

        /// <summary>The mouse wheel zooms the view (View3DBase's wheel handling of the 3D and 3D pie views).</summary>
        internal bool m_bAllowZoom = true;
        /// <summary>Factor by which a zoom-out box widens the axes (the zoom factor).</summary>
        internal double m_dAxisZoomOutFactor
        {
            get { return m_dZoomFactor; }
        }

        internal bool m_bMultiTouchZoomEnabled = true;
        internal bool m_bMultiTouchPanEnabled = true;

        /// <summary>Space kept free around the graph when the view zooms to fit, in pixels.</summary>
        internal Padding m_ppZoomPadding = new Padding(0);

        /// <summary>What a double click with the left button does.</summary>
        internal DoubleClickAction3D m_leftDoubleClickAction;

        /// <summary>The view the options belong to.</summary>
        [NonSerialized]
        internal View3DBase chartViewOwner;

        public ZoomPanOptions3DBase()
        {
        }

        public ZoomPanOptions3DBase(View3DBase owner)
            : base(owner)
        {
            chartViewOwner = owner;
        }

        /// <summary>The renderer of the chart the options belong to (null before the chart has one).</summary>
        internal object renderEngine
        {
            get { return (O != null) ? O.m_rd : null; }
        }
    }
}
