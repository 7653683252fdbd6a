/*
 * Holds one drawable bar of a 3D bar series: its parent series, bar type, optional title object
 * and mesh, translation and scale matrices that start as identity, and an axis-aligned bounding
 * box. iCalculateDistanceToCamera turns m_bbox into eight corners on its first call and caches
 * them. It then keeps the smallest squared corner-to-camera distance in m_distanceToCamera.
 * Because the corners are cached, m_bbox must hold its final value before that first call, unless
 * Check is set back to true.
 */
using System;
using System.ComponentModel;
using SharpDX;
using Arction.LightningChartUltimate.Markers;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Styling;
using D3D9 = SharpDX.Direct3D9;
using DX=SharpDX;

namespace Arction.LightningChartUltimate.DrawItems
{
    //
    // Class holding 3D bar draw item data.
    //
    [Description("3D Bar draw item data.")]
    internal class BarDrawItem3D
    {
        internal String m_strTitle;                                                           // Plot' title
        internal Arction.LightningChartUltimate.Titles.SeriesTitle3DBar m_titleObject = null; // Plot' title text object
        internal BoxRenderedInfo m_boxRenderedInfo = null;
        internal D3D9.Mesh m_pMesh = null;
        internal bool m_bMesh = false;
        internal Arction.LightningChartUltimate.Series3D.BarSeries3D m_parentSeries = null;

		internal DX.Matrix m_transTranslate = DX.Matrix.Identity;
		internal DX.Matrix m_transScale = DX.Matrix.Identity;

		internal DX.BoundingBox m_bbox = new DX.BoundingBox();
		/// <summary>
		/// Holds a squared distance, not a plain one, and stays at Double.MaxValue until a distance
		/// has been calculated.
		/// </summary>
		internal double m_distanceToCamera = Double.MaxValue;
		/// <summary>
		/// Stays -1 when the two-argument constructor is used; the three-argument constructor
		/// stores its iterator here.
		/// </summary>
		internal int m_enumerator = -1;
		internal BarDrawItemType3D m_BarType = BarDrawItemType3D.Bar;


        /// <summary>
        /// True while the corner cache in vertex has not been built from m_bbox; cleared once the
        /// corners are filled in.
        /// </summary>
        internal bool Check = true;
		private DX.Vector3[] vertex = new DX.Vector3[8];

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        internal BarDrawItem3D(Arction.LightningChartUltimate.Series3D.BarSeries3D series, BarDrawItemType3D barType)
        {
            m_parentSeries = series;
			m_BarType = barType;
            
        }

		/// <summary>
        /// Constructor.
        /// </summary>
		[Description("Constructor.")]
		internal BarDrawItem3D(Arction.LightningChartUltimate.Series3D.BarSeries3D series, BarDrawItemType3D barType, int iterator)
		{
				m_parentSeries = series;
				m_BarType = barType;
				m_enumerator = iterator;
		}

        /// <summary>
        /// Calculate distance to camera.
        /// </summary>
        [Description("Calculate distance to camera.")]
		internal void iCalculateDistanceToCamera(DX.Vector3 cameraPos)
		{
            // Reset first so the minimum below reflects only the current camera position, not an
            // earlier call.
            m_distanceToCamera = double.MaxValue;
			if (Check)
			{
				// The first four corners lie on the Minimum.Z face and the last four on the
				// Maximum.Z face, so all eight combinations of min and max are covered.
				vertex[0] = new DX.Vector3(m_bbox.Maximum.X, m_bbox.Maximum.Y, m_bbox.Minimum.Z);
				vertex[1] = new DX.Vector3(m_bbox.Maximum.X, m_bbox.Minimum.Y, m_bbox.Minimum.Z);
				vertex[2] = new DX.Vector3(m_bbox.Minimum.X, m_bbox.Minimum.Y, m_bbox.Minimum.Z);
				vertex[3] = new DX.Vector3(m_bbox.Minimum.X, m_bbox.Maximum.Y, m_bbox.Minimum.Z);
				vertex[4] = new DX.Vector3(m_bbox.Maximum.X, m_bbox.Maximum.Y, m_bbox.Maximum.Z);
				vertex[5] = new DX.Vector3(m_bbox.Maximum.X, m_bbox.Minimum.Y, m_bbox.Maximum.Z);
				vertex[6] = new DX.Vector3(m_bbox.Minimum.X, m_bbox.Minimum.Y, m_bbox.Maximum.Z);
				vertex[7] = new DX.Vector3(m_bbox.Minimum.X, m_bbox.Maximum.Y, m_bbox.Maximum.Z);
				Check = false;
			}

			//calculate closest distance from cube points to camera
			for(int  i = 0; i <8; i++)
			{
				// Squared distance skips the square root and still picks the same nearest corner;
				// for example, distances 3 and 4 compare as 9 and 16.
				double dist = DX.Vector3.DistanceSquared(vertex[i], cameraPos);
				if(dist < m_distanceToCamera)
				{
					m_distanceToCamera = dist;
				}
			}
		}
    }
}
