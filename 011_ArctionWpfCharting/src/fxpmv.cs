global using PieceOfBar = Arction.Wpf.Charting.fxpmv;

// Written from its callers (the chart's 3D bar drawing; 025 names it PieceOfBar with the members' readable names): one
// bar of a 3D bar series, its geometry and label, sorted by the camera distance before drawing.
using SharpDX;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Series3D;

namespace Arction.Wpf.Charting
{
    internal class fxpmv
    {
        /// <summary>The series of the bar.</summary>
        internal BarSeries3D anurp;

        /// <summary>The bar's mesh (its draw data) and its transform.</summary>
        internal DrawData anurl;
        internal Matrix anurj = Matrix.Identity;

        /// <summary>The bar's transformed bounds; the label goes to their maximum corner.</summary>
        internal BoundingBox anurm;

        /// <summary>The value label text and its title.</summary>
        internal string anurh;
        internal Arction.Wpf.Charting.Titles.SeriesTitle3DBase anuri;

        /// <summary>Distance of the bar's centre from the camera, set by omtye.</summary>
        internal float anuro;

        /// <summary>Sets the camera distance from the eye position.</summary>
        internal void omtye(Vector3 eye)
        {
            anuro = Vector3.Distance((anurm.Minimum + anurm.Maximum) * 0.5f, eye);
        }

        internal BarSeries3D m_series { get { return anurp; } set { anurp = value; } }
        internal DrawData m_meshModelGraduallyTransformed { get { return anurl; } set { anurl = value; } }
        internal Matrix m_styleTransform { get { return anurj; } set { anurj = value; } }
        internal BoundingBox m_pobTransformedBounds { get { return anurm; } set { anurm = value; } }
        internal string m_strLabelForValue { get { return anurh; } set { anurh = value; } }
        internal Arction.Wpf.Charting.Titles.SeriesTitle3DBase m_barLabel { get { return anuri; } set { anuri = value; } }
        internal float m_cameraDistance { get { return anuro; } set { anuro = value; } }

        internal void UpdateCameraDistance(Vector3 eye)
        {
            omtye(eye);
        }
    }
}
