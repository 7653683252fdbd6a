/*
 * Keeps a list of palette steps, each a color with an upper value, and derives from them a second
 * list converted to graph Y coordinates, sorted ascending and with repeated values dropped.
 * Property setters report changes through ChildPropertyChanged, which passes them on to the owner
 * series and rebuilds the derived list when the change comes from a step. SetSubNodeOwners links
 * the owner series and the steps, then rebuilds when something was relinked. For a reversed Y axis
 * the derived list gets one more step placed at MinValue.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Events;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Fill class that can be applied to a rectangle.
	/// </summary>
	[Serializable()]
	[Description("Fill class that can be applied to a rectangle.")]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	public class SurfacePalette : IChartNode
	{
		#region Private members

		//begin property content

		private int m_iListStepLastCount = 0;

		//end of property content

		[NonSerialized]
		internal SeriesBase3D m_ownerSeries;

		//The palette
		internal List<PaletteStep> m_listSteps;

		internal double m_dMinValue;

		/// <summary>
		/// Rebuilt only by UpdateSortedScaledPalette; holds copies of the steps with values in
		/// graph coordinates.
		/// </summary>
		internal List<PaletteStep> m_listSortedScaledPaletteSteps = new List<PaletteStep>();  //used for scaling

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public SurfacePalette(SeriesBase3D ownerSeries)
		{
			m_ownerSeries = ownerSeries;

			m_listSteps = new List<PaletteStep>();

			m_dMinValue = 0;

			// The constructor rebuilds the derived list right away, and that rebuild reads
			// ownerSeries.m_owner, so ownerSeries must not be null here.
			m_listSteps.Add(new PaletteStep(this, Color.Red, 25));
			m_listSteps.Add(new PaletteStep(this, Color.Blue, 50));
			m_listSteps.Add(new PaletteStep(this, Color.Lime, 75));
			m_listSteps.Add(new PaletteStep(this, Color.White, 100));

			m_type = PaletteType.Gradient;

			UpdateSortedScaledPalette();
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~SurfacePalette()
		{
			Dispose();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		[DescriptionAttribute("Disposes the object.")]
		public void Dispose()
		{
		}

		/// <summary>
		/// Palette steps.
		/// </summary>
		[DescriptionAttribute("Palette steps.")]
		public List<PaletteStep> Steps
		{
			get
			{
				return m_listSteps;
			}
			set
			{
				m_listSteps = value;
				UpdateSortedScaledPalette();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Step minimum value.
		/// </summary>
		[DescriptionAttribute("Step minimum value.")]
		public double MinValue
		{
			get
			{
				return m_dMinValue;
			}
			set
			{
				m_dMinValue = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		internal PaletteType m_type = PaletteType.Gradient;

		/// <summary>
		/// Palette coloring type.
		/// </summary>
		[Description("Palette coloring type.")]
		public PaletteType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Builds new step objects rather than changing m_listSteps, so the user's values stay in
		/// data units.
		/// </summary>
		internal void UpdateSortedScaledPalette()
		{
			m_listSortedScaledPaletteSteps.Clear();
			List<PaletteStep> listSteps = new List<PaletteStep>();

			//scale to graph
			if (m_ownerSeries.m_owner != null)
			{
				foreach (PaletteStep paletteStep in m_listSteps)
				{
					// Each step value goes in as a Y data value and only the Y of the result is
					// kept. When the series has no owner, no steps are added and the derived list
					// ends up empty.
					PointDouble3D point3dverti = new PointDouble3D(0.0, paletteStep.m_dMaxValue, 0.0);
					double scaledVal = m_ownerSeries.m_owner.Point3DToCoordW(point3dverti.X, point3dverti.Y, point3dverti.Z, m_ownerSeries).Y;

					PaletteStep paletteStepNew = new PaletteStep(this);
					paletteStepNew.m_dMaxValue = scaledVal;
					paletteStepNew.m_color = paletteStep.m_color;

					listSteps.Add(paletteStepNew);
				}
			}

			// Sorts ascending by scaled value; the MinValue step below is appended after this
			// sort.
			listSteps.Sort(ComparePaletteSteps);
            
			//inverted
			if (m_ownerSeries.m_yAxis != null &&
				m_ownerSeries.m_yAxis.m_bReversed == true)	//reverted in Y axis
			{
				PointDouble3D point3dverti = new PointDouble3D(0.0, m_dMinValue, 0.0);
				double scaledVal = m_ownerSeries.m_owner.Point3DToCoordW(point3dverti.X, point3dverti.Y, point3dverti.Z, m_ownerSeries).Y;

				PaletteStep paletteStepLast = new PaletteStep(this);
				paletteStepLast.m_dMaxValue = scaledVal;

				int indexLast = listSteps.Count;

				// Gradient: the added step takes the color of the highest step. Step type: every
				// color moves up one place, so colors A, B, C plus the new step become A, A, B, C.
				if (m_type == PaletteType.Gradient)
				{
					if (indexLast > 0)
					{
						paletteStepLast.m_color = listSteps[indexLast - 1].m_color;
					}

					listSteps.Add(paletteStepLast);
				}
				else
				{
					//step type
					listSteps.Add(paletteStepLast);
					indexLast = listSteps.Count;
					for (int i = indexLast - 1; i > 0; i--)
					{
						listSteps[i].m_color = listSteps[i - 1].m_color;
					}
				}
			}

			//ensure valid array, make sure that there are no multi indices of same order
			double dLastScaledValue = Double.MinValue;
			int iScaledStepIndex = 0;
			// The first step is always kept; each later one only if its value is strictly above
			// the step just before it. Scaled values 10, 10, 20 keep the first 10 and the 20.
			foreach (PaletteStep paStep in listSteps)
			{
				bool bOK = false;
				if (iScaledStepIndex == 0)
				{
					bOK = true;
				}
				else
				{
					bOK = paStep.m_dMaxValue > dLastScaledValue;
				}
				iScaledStepIndex++;

				dLastScaledValue = paStep.m_dMaxValue;
				if (bOK)
				{
					m_listSortedScaledPaletteSteps.Add(paStep);
				}
			}
		}

		/// <summary>
		/// Orders ascending by m_dMaxValue; equal values compare as 0.
		/// </summary>
		private static int ComparePaletteSteps(PaletteStep step1, PaletteStep step2)
		{
			if (step1.m_dMaxValue < step2.m_dMaxValue)
			{
				return -1;
			}
			else if (step1.m_dMaxValue == step2.m_dMaxValue)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

		#region IChartNode Members

		/// <summary>
		/// Set subnode owners.
		/// </summary>
		[DescriptionAttribute("Set subnode owners.")]
		public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool returnValue = false;

			// The owner is taken from ownerNode only when none is set yet, and that counts as a
			// change.
			if (m_ownerSeries == null)
			{
				m_ownerSeries = (SeriesBase3D)ownerNode;
				returnValue = true;
			}

			// The steps are relinked only when their count differs from the count seen on the last
			// call.
			if (m_listSteps.Count != m_iListStepLastCount)
			{
				foreach (PaletteStep step in m_listSteps)
				{
					returnValue |= step.SetSubNodeOwners(this);
				}

				m_iListStepLastCount = m_listSteps.Count;
			}

			// If steps were dropped as repeats, the two counts stay unequal, so the rebuild runs
			// on every call.
			if (returnValue || m_listSteps.Count != m_listSortedScaledPaletteSteps.Count)
			{
				UpdateSortedScaledPalette();
			}

			return returnValue;
		}

		/// <summary>
		/// Child property has changed.
		/// </summary>
		[DescriptionAttribute("Child property has changed.")]
		public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Only changes coming from a PaletteStep rebuild the derived list; every change is
			// still passed on to the owner series.
			if (source is PaletteStep)
			{
				UpdateSortedScaledPalette();
			}

			if (m_ownerSeries != null)
			{
				m_ownerSeries.ChildPropertyChanged(this, source, flags, param);
			}
		}

		#endregion

		
		/// <summary>
		/// SerializationEventHandler.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			
		}
		
	}	//class SurfacePalette
}	//namespace View3D
