using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using A;
using SharpDX;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;
using Plane = SharpDX.Plane;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// The view's state that its partial files use and the tree declares nowhere, written for this build from their
    /// uses.
    /// </summary>
    public partial class View3D
    {
        internal MouseButtonAction3D OAB;
        internal System.Collections.Generic.List<HitData> PW;
        internal List<WallBase> WZ;
        internal Ray m_zoomRay;
        internal PointDouble3D m_moveStartPoint;
        internal MouseButtonAction3D m_mouseActionWhilePressed;
        internal MouseItemBase m_lastMousedOverItem;
        internal MouseItemHandle VAB;
        internal MouseButtonAction3D m_mouseButtonActionActive;
        internal MouseButtonAction3D m_mouseButtonActionOld;
        internal int EAB;
        internal int FAB;
        internal int GAB;
        internal ZoomBoxStyle m_drawnZoomBoxStyle;
        internal RectangleF ChartArea;
        internal Plane m_movePlane;
        internal MouseItemBase m_lastMouseOverObject;
        internal MouseItemBase m_mouseItemWithHandle;
        internal List<WallBase> VZ;
        internal float m_moveStartDistance;
        internal MouseButtonAction3D m_currentMouseButtonAction;
        internal int DAB;
        internal int CAB;
        internal int AAB;
        internal int ZZ;
        internal int BAB;
        internal int NW;
        internal int m_iPreviousNumberOfLights;
        internal RectangleF ViewportBounds;
        internal MouseButtonAction3D m_eMouseButtonAction;
        internal bool m_bStackMouseEventsHandled;
        internal Vector3 KAB;
        internal Vector3 LAB;
        internal PointDouble3D PAB;
        internal PointDouble3D WAB;
        internal PointDouble3D XAB;
    }
}
