/*
 * Builds the masks that an intensity series stencil draws with. The masks come from two sources:
 * the regions of chosen map layers, and polygons added by the caller. AddMapLayerIndex and
 * AddPolygon(s) only record input. UpdateDrawData (also reached through OZD) throws away the old
 * rendering draw data and rebuilds it, keeping listDrawData and listDirections in step. Those
 * lists are read back through GQB and HQB. Polygons added after the last rebuild stay undrawn
 * until UpdateDrawData runs again. ClearData drops all input and output but keeps settings such as
 * IgnoreHoles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;

using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.SeriesXY;



namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Stencil area used to mask in/out areas when drawing data.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Stencil area used to mask in/out areas when drawing data.")]
	public class StencilArea : Arction.WinForms.Charting.ChartNode
	{
		internal bool m_bIgnoreHoles;
		[NonSerialized]
		internal List<object[]> listDrawData;
		[NonSerialized]
		internal List<bool[]> listDirections;
		[NonSerialized]
		internal Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil IntensitySeriesStencil;
		[NonSerialized]
		private List<PointDouble2D[]> listPolygons;
		[NonSerialized]
		private List<bool> listPolygonDirections;

		/// <summary>
		/// Map layer indexes to draw. AddMapLayerIndex keeps this list free of duplicates, but the
		/// MapLayers setter can replace it with any list.
		/// </summary>
		internal List<int> m_listMapLayers;

		/// <summary>The draw data of each area with its holes (GQB), and which of them are holes (HQB), under the names the chart's stencil drawing reads.</summary>
		internal List<object[]> GQB
		{
			get { return listDrawData; }
		}

		internal List<bool[]> HQB
		{
			get { return listDirections; }
		}

		/// <summary>UpdateDrawData under the name the intensity series' stencil calls.</summary>
		internal void OZD()
		{
			UpdateDrawData();
		}

		/// <summary>
		/// Initializes empty stencil area.
		/// </summary>
		public StencilArea()
		{
			// Every list must be non-null, because the other methods use them without checks.
			InitFields();
		}

		/// <summary>
		/// Initializes empty stencil area.
		/// </summary>
		/// <param name="owner">Owner intensity series stencil.</param>
		public StencilArea(Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil owner)
			: base(owner)
		{
			IntensitySeriesStencil = owner;
			InitFields();
		}

		/// <summary>
		/// Releases all resource used by this <see cref="StencilArea"/>.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Draw data is released only on an explicit dispose. The owner reference is
				// dropped in both cases.
				DisposeStencilDrawData();
			}

			IntensitySeriesStencil = null;

			base.Dispose(disposing);
		}

		private void InitFields()
		{
			m_listMapLayers = new List<int>();
			listDrawData = new List<object[]>();
			listDirections = new List<bool[]>();
			listPolygons = new List<PointDouble2D[]>();
			listPolygonDirections = new List<bool>();
		}

		/// <summary>
		/// Adds map layer index for drawing stencil.
		/// </summary>
		/// <param name="mapLayer">Index of the map layer for which to draw stencil.</param>
		public void AddMapLayerIndex(int mapLayer)
		{
			// A duplicate index is not added again, but the draw data is still rebuilt.
			if (m_listMapLayers.IndexOf(mapLayer) == -1)
				m_listMapLayers.Add(mapLayer);
			UpdateDrawData();
		}

		internal void UpdateDrawData()
		{
			// Disposing first keeps repeated calls from piling up old draw data. The early returns
			// below then leave both lists empty.
			DisposeStencilDrawData();

			LightningChartUltimate chart = null;
			Map map = null;
			if (IntensitySeriesStencil != null && IntensitySeriesStencil.TGB != null && ExtensionsClass.SB(IntensitySeriesStencil.TGB.O, false))
			{
				chart = IntensitySeriesStencil.TGB.O;
				if (IntensitySeriesStencil.TGB.O.m_viewXY != null)
				{
					map = IntensitySeriesStencil.TGB.O.m_viewXY.m_map;
				}
			}
			// Without a chart, map or renderer, no stencil can be built, so both the layers and
			// the polygons are skipped.
			if (map == null || chart == null || chart.m_rd == null)
			{
				return;
			}

			if (map.GOB != null)
			{
				MapLayer[] mapLayers = map.GOB;
				// Indexes that are out of range or point to hidden layers are skipped. For
				// example, with three layers and indexes {0, 5}, only layer 0 contributes.
				for (int layerCount = m_listMapLayers.Count, index = 0; index < layerCount; index++)
				{
					int layerIndex = m_listMapLayers[index];
					if (layerIndex >= 0 && layerIndex < mapLayers.Length && mapLayers[layerIndex].m_bVisible && chart.m_viewXY.FU != null)
					{
						// FU is indexed with the same layer index as the map's layer array.
						MapItem[] regions = chart.m_viewXY.FU[layerIndex];
						if (regions != null && regions.Length > 0)
						{
							for (int regionCount = regions.Length, regionIndex = 0; regionIndex < regionCount; regionIndex++)
							{
								Region region = regions[regionIndex] as Region;
								if (region != null && region.BQB != null)
								{
									// Each BQB entry gets its own DrawData slot. CQB is stored
									// next to it as the matching hole/direction flags.
									int count = region.BQB.Length;
									if (count > 0)
									{
										Arction.RenderingEngine.DrawData[] drawData = new Arction.RenderingEngine.DrawData[count];
										O.m_rd.UpdateMapStencilAreaDrawData(ref region.BQB, ref drawData);
										listDrawData.Add(drawData);
										listDirections.Add(region.CQB);
									}
								}
							}
						}
					}
				}
			}

			//manual polygons
			if (listPolygons.Count > 0)
			{
				// Manual polygons are in axis values, so the owner stencil's parent series must
				// supply its X and Y axes.
				AxisX xAxis = null;
				AxisY yAxis = null;
				if (M is Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil)
				{
					Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil intensityStencil = M as Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil;
					Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series = intensityStencil.M as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
					if (series != null)
					{
						xAxis = series.DP;
						yAxis = series.EP;
					}
				}

				// If either axis is missing, the manual polygons are skipped silently and only the
				// map regions remain.
				if (xAxis != null && yAxis != null)
				{
					float clientRectTop = 0;
					float clientRectHeight = 0;
					// The Y axis segment's top and height give the screen band used to convert
					// polygon points.
					yAxis.GetGraphSegmentTopAndHeight(out clientRectTop, out clientRectHeight);

					//make draw data
					int pc = listPolygons.Count;
					Arction.RenderingEngine.DrawData[] drawDataArray = new Arction.RenderingEngine.DrawData[pc];
					bool[] directionsArray = new bool[pc];
					for (int j = 0; j < pc; j++)
					{
						bool bPolygonDirection = listPolygonDirections[j];

						PointFloat[] aPointsTriangles = null;
						// Converts the polygon into triangle vertices in screen space, using the
						// current X axis minimum and maximum.
						chart.m_viewXY.AND(0, listPolygons[j], clientRectTop, clientRectHeight, xAxis.m_dMinimum, xAxis.m_dMaximum, xAxis, yAxis, ref aPointsTriangles);

						// Triangles are filled white. The direction flag from NB is passed along
						// so that holes can be told apart.
						chart.m_rd.MakeTriangleDrawData(ref drawDataArray[j], aPointsTriangles, Color.White, bPolygonDirection);
						directionsArray[j] = bPolygonDirection;
					}

					// All manual polygons go into one shared entry, appended after the region
					// entries.
					listDrawData.Add(drawDataArray);
					listDirections.Add(directionsArray);
				}
			}
		}

		/// <summary>
		/// Adds single polygon.
		/// </summary>
		/// <param name="aPoints">Polygon points.</param>
		public void AddPolygon(PointDouble2D[] aPoints)
		{
			// NB converts the points and reports the polygon's direction. A null aPoints throws at
			// aPoints.Length.
			MapConverter mapConverter = new MapConverter(true);
			List<PointDouble2D> listPolygon = new List<PointDouble2D>(aPoints.Length);
			bool bPolygonDirection = false;
			mapConverter.NB(aPoints, listPolygon, out bPolygonDirection);
			// Only the stored input changes here; nothing appears until UpdateDrawData rebuilds.
			listPolygons.Add(listPolygon.ToArray());
			listPolygonDirections.Add(bPolygonDirection);
		}

		/// <summary>
		/// Adds single/multiple polygons.
		/// </summary>
		/// <param name="aaPoints">Array of vertexes that form a polygon. Polygons can form even nested polygon structures.</param>
		public void AddPolygons(PointDouble2D[][] aaPoints)
		{
			// Each inner array is handled on its own by AddPolygon, so nesting is expressed only
			// through the direction NB finds for each polygon.
			for (int i = 0, polysNum = aaPoints.Length; i < polysNum; i++)
			{
				AddPolygon(aaPoints[i]);
			}
		}

		/// <summary>
		/// Adds single polygon.
		/// </summary>
		/// <param name="aPoints">Polygon points by x- and y-axis.</param>
		public void AddPolygon(PointFloat[] aPoints)
		{
			MapConverter mapConverter = new MapConverter(true);
			List<PointDouble2D> listPolygon = new List<PointDouble2D>(aPoints.Length);
			bool bPolygonDirection = false;
			int count = aPoints.Length;
			PointDouble2D[] pointsDouble = new PointDouble2D[count];
			for (int i = 0; i < count; i++)
			{
				// The float points are widened to double so that they follow the same NB path as
				// the double overload.
				pointsDouble[i] = new PointDouble2D(aPoints[i].X, aPoints[i].Y);
			}
			mapConverter.NB(pointsDouble, listPolygon, out bPolygonDirection);
			listPolygons.Add(listPolygon.ToArray());
			listPolygonDirections.Add(bPolygonDirection);
		}

		/// <summary>
		/// Adds single/multiple polygons.
		/// </summary>
		/// <param name="aaPoints">Array of vertexes that form a polygon. Polygons can form even nested polygon structures.</param>
		public void AddPolygons(PointFloat[][] aaPoints)
		{
			for (int i = 0, polysNum = aaPoints.Length; i < polysNum; i++)
			{
				AddPolygon(aaPoints[i]);
			}
		}

		/// <summary>
		/// Clears stencil data. Does not clear stencil settings however.
		/// </summary>
		public void ClearData()
		{
			m_listMapLayers.Clear();
			listPolygons.Clear();
			listPolygonDirections.Clear();
			// IgnoreHoles is kept. The draw data is released last, so no stale drawing remains
			// after the inputs are gone.
			DisposeStencilDrawData();
		}

		internal void DisposeStencilDrawData()
		{
			// Both lists are cleared together to keep their indexes paired.
			Arction.RenderingEngine.DrawData.Dispose(listDrawData);
			listDrawData.Clear();
            listDirections.Clear();
		}

		/// <summary>
		/// Returns string with type and info about the instance of stencil area.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		internal override bool YEC(A.JE owner)
		{
			bool result = base.YEC(owner);
			// Re-parenting refreshes the cached stencil reference. It becomes null when the new
			// owner is not an IntensitySeriesStencil.
			IntensitySeriesStencil = owner as Arction.WinForms.Charting.SeriesXY.IntensitySeriesStencil;
			return result;
		}

		/// <summary>
		/// Ignore holes in the area.
		/// </summary>
		[Description("Ignore holes in the area.")]
		public bool IgnoreHoles
		{
			get
			{
				return m_bIgnoreHoles;
			}
			set
			{
				m_bIgnoreHoles = value;
				// Reports the change with code 16384u, the same code MapLayers uses. The draw data
				// is not rebuilt here.
				this.WEC(this, this, 16384u, "");
			}
		}

		/// <summary>
		/// Map layer indexes.
		/// </summary>
		[Description("Map layer indexes.")]
		public List<int> MapLayers
		{
			get
			{
				return this.m_listMapLayers;
			}
			set
			{
				// Stores the caller's list object itself, so later edits to that list change the
				// layers. It must not be null, because AddMapLayerIndex and UpdateDrawData read it
				// without a check.
				this.m_listMapLayers = value;
				this.WEC(this, this, 16384u, "");
			}
		}
	}
}
