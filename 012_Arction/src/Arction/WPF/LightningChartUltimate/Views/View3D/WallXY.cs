/*
 * WallXY is a chart wall lying in the XY plane of a 3D view, and it computes where its grid lines
 * go. Five dependency properties choose the source X and Y axes, the strip mode and the two strip
 * colors. Their change callbacks copy each new value into an internal field, set SD and call
 * FQB(0). Each callback does this only when the value actually changes. CalculateGridData later
 * reads those fields and the owner view's axes and dimensions. From them it builds line end-point
 * pairs at the wall's Z depth.
 */
using A;
using SharpDX;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using Color = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	/// Wall in the XY plane whose grid lines run parallel to the X and Y axes, placed at the front,
	/// the back or the middle of the 3D box depending on the wall type.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("XY plane wall.")]
	public class WallXY : WallBase
	{
		/// <summary>
		/// Both constructors run Construct, so a wall gets the same setup whether or not it is
		/// created with an owner and wall type.
		/// </summary>
		public WallXY(IChartNode owner, WallType type) : base(owner, type)
		{
			Construct();
		}

		/// <summary>
		/// Parameterless form, also used by CreateInstanceCore when WPF clones this Freezable.
		/// </summary>
		public WallXY()
		{
			Construct();
		}
		
		/// <summary>
		/// Mirror the XGridAxis and YGridAxis dependency property values so CalculateGridData can
		/// read them without calling GetValue. The initial Primary matches the registered default,
		/// so they agree before any change callback has run.
		/// </summary>
		internal GridAxis m_xGridAxis = GridAxis.Primary;
		internal GridAxis m_yGridAxis = GridAxis.Primary;

		/// <summary>
		/// The registered owner type is WallXY, so the callbacks can cast the DependencyObject they
		/// receive to WallXY.
		/// </summary>
		public static readonly DependencyProperty XGridAxisProperty = DependencyProperty.Register("XGridAxis",
		                                                                                          typeof (GridAxis),
		                                                                                          typeof (WallXY),
		                                                                                          new PropertyMetadata(
		                                                                                              GridAxis.Primary,
		                                                                                              XGridAxisChanged));

		public static readonly DependencyProperty YGridAxisProperty = DependencyProperty.Register("YGridAxis",
		                                                                                          typeof (GridAxis),
		                                                                                          typeof (WallXY),
		                                                                                          new PropertyMetadata(
		                                                                                              GridAxis.Primary,
		                                                                                              YGridAxisChanged));

		/// <summary>
		/// Defaults to strips in both dimensions. The callback stores the value in the base field
		/// m_wallGridStrips as a GridStrips enum.
		/// </summary>
		public static readonly DependencyProperty GridStripsProperty = DependencyProperty.Register("GridStrips",
		                                                                                           typeof (
		                                                                                               WallGridStripXY),
		                                                                                           typeof (WallXY),
		                                                                                           new PropertyMetadata
		                                                                                               (
		                                                                                               WallGridStripXY.Both,
		                                                                                               GridStripsChanged));

		/// <summary>
		/// Default strip colors come from DefaultColors. The X color feeds m_colorWallGridDim1 and
		/// the Y color feeds m_colorWallGridDim2.
		/// </summary>
		public static readonly DependencyProperty GridStripColorXProperty = DependencyProperty.Register("GridStripColorX",
		                                                                                               typeof (Color),
		                                                                                               typeof (WallXY),
		                                                                                               new PropertyMetadata
		                                                                                                   (
		                                                                                                       DefaultColors.
		                                                                                                           WallGridStrip1WPF,
		                                                                                                       GridStripColorXChanged));

		public static readonly DependencyProperty GridStripColorYProperty = DependencyProperty.Register("GridStripColorY",
		                                                                                               typeof (Color),
		                                                                                               typeof (WallXY),
		                                                                                               new PropertyMetadata
		                                                                                                   (
		                                                                                                       DefaultColors.
		                                                                                                           WallGridStrip2WPF,
		                                                                                                       GridStripColorYChanged));

		/// <summary>
		/// Setting the same axis again leaves the field alone and skips SD and FQB(0), because of
		/// the comparison with the stored field.
		/// </summary>
		internal static void XGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WallXY w = d as WallXY;
			GridAxis newValue = (GridAxis) e.NewValue;

			if (w.m_xGridAxis != newValue)
			{
				w.m_xGridAxis = newValue;
				w.SD = true;
				w.FQB(0);
				
			}
		}

		/// <summary>
		/// Same pattern as XGridAxisChanged, applied to the Y grid source axis.
		/// </summary>
		internal static void YGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WallXY w = d as WallXY;
			GridAxis newValue = (GridAxis) e.NewValue;

			if (w.m_yGridAxis != newValue)
			{
				w.m_yGridAxis = newValue;
				w.SD = true;
				w.FQB(0);
			}
		}

		/// <summary>
		/// WallGridStripXY is converted to GridStrips by a plain enum cast, so the two enums must
		/// keep matching underlying values for the stored strip mode to be correct.
		/// </summary>
		internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WallXY w = d as WallXY;
			WallGridStripXY newValue = (WallGridStripXY) e.NewValue;
			Arction.Wpf.Charting.GridStrips ci = (Arction.Wpf.Charting.GridStrips) newValue;

			if (w.m_wallGridStrips != ci)
			{
				w.m_wallGridStrips = (Arction.Wpf.Charting.GridStrips) newValue;
				w.SD = true;
				w.FQB(0);
			}
		}

		/// <summary>
		/// Converts the WPF color with ConversionRoutines.B to a System.Drawing.Color before
		/// comparing, so the stored field and the comparison both use that type.
		/// </summary>
		internal static void GridStripColorXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WallXY w = d as WallXY;
			System.Drawing.Color newValue = ConversionRoutines.B( (Color) e.NewValue);

			if (w.m_colorWallGridDim1 != newValue)
			{
				w.m_colorWallGridDim1 = newValue;
				w.SD = true;
				w.FQB(0);
			}
		}

		/// <summary>
		/// Same as the X color callback, but updates m_colorWallGridDim2.
		/// </summary>
		internal static void GridStripColorYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WallXY w = d as WallXY;
			System.Drawing.Color newValue = ConversionRoutines.B((Color) e.NewValue);

			if (w.m_colorWallGridDim2 != newValue)
			{
				w.m_colorWallGridDim2 = newValue;
				w.SD = true;
				w.FQB(0);
			}
		}

		/// <summary>
		/// Property wrappers go through GetValue and SetValue, so every assignment, including from
		/// XAML or bindings, reaches the change callbacks above.
		/// </summary>
		[Description("Gets or sets source axis for X grid. This is a dependency property.")]
		[DefaultValue(GridAxis.Primary)]
		public GridAxis XGridAxis
		{
			get { return (GridAxis) GetValue(XGridAxisProperty); }
			set { SetValue(XGridAxisProperty, value); }
		}

		[Description("Gets or sets source axis for Y grid. This is a dependency property.")]
		[DefaultValue(GridAxis.Primary)]
		public GridAxis YGridAxis
		{
			get { return (GridAxis) GetValue(YGridAxisProperty); }
			set { SetValue(YGridAxisProperty, value); }
		}

		[DefaultValue(WallGridStripXY.Both)]
		[Description("Gets or sets grid color strips. This is a dependency property.")]
		public WallGridStripXY GridStrips
		{
			get { return (WallGridStripXY) GetValue(GridStripsProperty); }
			set { SetValue(GridStripsProperty, value); }
		}

		[Description("Gets or sets grid strip color for X dimension. This is a dependency property.")]
		public Color GridStripColorX
		{
			get { return ((Color) GetValue(GridStripColorXProperty)); }
			set { SetValue(GridStripColorXProperty, value); }
		}

		[Description("Gets or sets grid strip color for Y dimension. This is a dependency property.")]
		public Color GridStripColorY
		{
			get { return ((Color) GetValue(GridStripColorYProperty)); }
			set { SetValue(GridStripColorYProperty, value); }
		}
		
		/// <summary>
		/// Lets WPF Freezable cloning produce a WallXY rather than the base type.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new WallXY();
		}

		/// <summary>
		/// Finalizer that calls Dispose when the object is collected.
		/// </summary>
		~WallXY()
		{
			Dispose();
		}

		/// <summary>Gets gridline positions for grid lines.</summary>
		/// <param name="majorX">Line end points for the X axis major ticks.</param>
		/// <param name="minorX">Line end points for the X axis minor ticks.</param>
		/// <param name="majorY">Line end points for the Y axis major ticks.</param>
		/// <param name="minorY">Line end points for the Y axis minor ticks.</param>
		internal override void CalculateGridData(out Vector3[] majorX, out Vector3[] minorX,
			out Vector3[] majorY, out Vector3[] minorY)
		{
			// Each output array stays null when its axis cannot be selected or has no values, so
			// callers must handle null as well as empty arrays.
			Axes.AxisX3D axisX = null;
			Axes.AxisY3D axisY = null;


			View3D owner = A;
			// Only Primary and Secondary pick an axis. Any other GridAxis value leaves axisX null,
			// so no X grid lines are produced.
			if (m_xGridAxis == GridAxis.Primary)
				axisX = owner.m_XAxisPrimary3D;
			else if (m_xGridAxis == GridAxis.Secondary)
				axisX = owner.m_XAxisSecondary3D;

			if (m_yGridAxis == GridAxis.Primary)
				axisY = owner.m_YAxisPrimary3D;
			else if (m_yGridAxis == GridAxis.Secondary)
				axisY = owner.m_YAxisSecondary3D;

			Vector3[] posOX = null;
			Vector3[] posON = null;
			Vector3[] posOY = null;
			Vector3[] posON2 = null;

			// Front walls sit at -Z/2 and back walls at +Z/2, and any other type stays at 0. With
			// m_fZ = 100 a front wall gets fZ = -50.
			float fZ = 0;
			if (m_wallType == WallType.Front)
				fZ = -owner.m_dimensions.m_fZ/2;
			else if (m_wallType == WallType.Back)
				fZ = owner.m_dimensions.m_fZ/2;

			//x-positions
			#region X-positions
			if (axisX != null)
			{
				int i;
				if (axisX.VC != null)
				{
					int length = axisX.VC.Length;
					// OQ is set from YEC for Dimension1 before any positions are built, using the
					// full length of VC.
					OQ = YEC(axisX, length, Arction.Wpf.Charting.GridStrips.Dimension1);
					
					// Allocated for the worst case of two end points per value, then trimmed after
					// the loop.
					posOX = new Vector3[length * 2];
					int index = 0;
					float x = 0;

					
					float dY = owner.m_dimensions.m_fX;

					// X grid lines are vertical, spanning the full Y dimension. With m_fY = 80
					// each line runs from y = 40 to y = -40.
					float vStart = owner.m_dimensions.m_fY/2;
					float vEnd = -vStart;

					for (i = 0; i < length; i++)
					{

						double tick = axisX.VC[i];
						// Bounds are inclusive, so values exactly at the axis minimum or maximum
						// still get a line. Values outside are skipped without using a slot.
						if (axisX.m_dMinimum <= tick && tick <= axisX.m_dMaximum)
						{
							x = (float) axisX.XTB(tick, dY);

							posOX[index++] = new Vector3(x, vStart, fZ);
							posOX[index++] = new Vector3(x, vEnd, fZ);
						}

					}
					// Trims the array to the pairs actually written. With 5 values of which 3 lie
					// in range, 10 slots shrink to 6, giving three segments.
					if (posOX.Length >= index)
					{
						Array.Resize(ref posOX, index);
					}

					// The UD values are processed into minorX the same way, but only when VC is
					// also present.
					if (axisX.UD != null)
					{ //secondary grid

						int length2 = axisX.UD.Length;
						posON = new Vector3[length2*2];

						index = 0;
						for (i = 0; i < length2; i++)
						{
							double tick = axisX.UD[i];

							if (axisX.m_dMinimum <= tick && tick <= axisX.m_dMaximum)
							{
								x = (float) axisX.XTB(tick, dY);

								posON[index++] = new Vector3(x, vStart, fZ);
								posON[index++] = new Vector3(x, vEnd, fZ);
							}
						}
						if (posON.Length >= index)
						{
							Array.Resize(ref posON, index);
						}
					}
				}
			}
			#endregion

			//y-positions
			#region Y positions
			if (axisY != null)
			{
				int i;
				if (axisY.VC != null)
				{
					int length = axisY.VC.Length;
					// PQ is set from YEC for Dimension2, mirroring the X branch.
					PQ = YEC(axisY, length, Arction.Wpf.Charting.GridStrips.Dimension2);
					posOY = new Vector3[length * 2];
					int index = 0;
					float y = 0;

					// Y values are mapped with XTB using the Y dimension of the view.
					float dX = owner.m_dimensions.m_fY;

					// Y grid lines are horizontal, spanning the full X dimension. With m_fX = 200
					// each line runs from x = -100 to x = 100.
					float vStart = -owner.m_dimensions.m_fX/2;
					float vEnd = -vStart;

					for (i = 0; i < length; i++)
					{

						double tick = axisY.VC[i];
						// Same inclusive range filter as for X, against the Y axis minimum and
						// maximum.
						if (axisY.m_dMinimum <= tick && tick <= axisY.m_dMaximum)
						{
							y = (float) axisY.XTB(tick, dX);

							posOY[index++] = new Vector3(vStart, y, fZ);
							posOY[index++] = new Vector3(vEnd, y, fZ);
						}

					}

					if (posOY.Length >= index)
					{
						Array.Resize(ref posOY, index);
					}

					// Processes the UD values of the Y axis into minorY with the same filtering
					// and trimming.
					if (axisY.UD != null)
					{ //secondary grid

						int length2 = axisY.UD.Length;
						posON2 = new Vector3[length2*2];

						index = 0;
						for (i = 0; i < length2; i++)
						{
							double tick = axisY.UD[i];

							if (axisY.m_dMinimum <= tick && tick <= axisY.m_dMaximum)
							{
								y = (float) axisY.XTB(tick, dX);

								posON2[index++] = new Vector3(vStart, y, fZ);
								posON2[index++] = new Vector3(vEnd, y, fZ);
							}
						}
						if (posON2.Length >= index)
						{
							Array.Resize(ref posON2, index);
						}
					}

				}
			}
			#endregion

			// Returned arrays hold consecutive pairs: elements 2k and 2k+1 are the two ends of one
			// line.
			majorX = posOX;
			minorX = posON;
			majorY = posOY;
			minorY = posON2;
		}


		/// <summary>
		/// Returns an empty string rather than the default type name.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
