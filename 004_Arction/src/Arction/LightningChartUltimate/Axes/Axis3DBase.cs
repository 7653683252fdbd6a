/*
 * Holds the shared behaviour of a 3D chart axis: its default appearance, how values map to
 * positions along the axis, the sizing of major divisions, and hit testing and mouse dragging.
 * Values map to positions centred on zero, running from minus half to plus half of a given axis
 * length, with linear and logarithmic forms and an optional reversal. HitTest fills
 * m_mouseOverPart from precomputed bounding boxes, and ProcessMouse then reads it. A mouse-down
 * starts a scale or scroll action and records the starting range; later move events convert plane
 * intersections into value offsets against that recorded range and apply them through Minimum,
 * Maximum or SetRange. Most changes set m_bChanged or clear cached DX nodes so the axis is
 * rebuilt.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using SharpDX;
using A;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.View3D;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Axes
{
	#region Axis3DBase
	/// <summary>
	/// 3D axis base class.
	/// </summary>
	[Serializable, TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("3D axis base class.")]
	public class Axis3DBase : AxisBase
	{
        /// <summary>
        /// Part of the axis that a mouse ray hit. HitTest checks the two nibs before the axis body,
        /// so a nib wins where the boxes overlap.
        /// </summary>
        internal enum AxisPart
        {
            None,
            Axis,
            MinimumNib,
            MaximumNib
        }

        /// <summary>
        /// Drag action started by a left-button press. It stays set across move events until the
        /// button is released or an Up event arrives.
        /// </summary>
        internal enum AxisAction
        {
            None,
            Scroll,
            ScaleMinimum,
            ScaleMaximum
        }

        //**************************************************************
        // Holds direct X handling for this object. Note that each object must have one!
		[NonSerialized]
        internal EB m_dxAxis;

        [NonSerialized]
		internal EB m_dxAxis2;
		[NonSerialized]
		internal EB m_dxAxis3;
		[NonSerialized]
		internal EB m_dxAxis4;
		[NonSerialized]
		internal EB m_dxAxis5;

		/// <summary>
		/// Starts true so a new axis is built on first use. NQB, HandleDeserialization,
		/// InvalidateDxObjects, HitTest hits and mouse processing set it again.
		/// </summary>
		[NonSerialized]
		internal bool m_bChanged = true;
		[NonSerialized]
		internal bool m_bAddToOwnerCollection = true;

        /// <summary>
        /// Marked NonSerialized, so it is null after deserialization; SetSubNodeOwners recreates it
        /// in that case.
        /// </summary>
        [NonSerialized]
        internal List<GH> m_tempDxElements;    // Directx elements of temporary DX nodes
        //**************************************************************

        internal AxisDimension3D m_dimension;
        [NonSerialized]
        internal double[] m_majorDivTable;       // Holds precalc major div table

        #region DX Maximum

        /// <summary>
        /// Cached DX nodes and lists, all cleared to null by InvalidateDxObjects so they are
        /// rebuilt after a property change.
        /// </summary>
        [NonSerialized]internal GH m_dxMaximum1 = null;
        [NonSerialized]internal GH m_dxMaximum2 = null;
        [NonSerialized]
        internal List<GH> m_dxMaximumList1;
        [NonSerialized]
        internal List<GH> m_dxMaximumList2;

        #endregion DX Maximum

        /// <summary>
        /// Last ray passed to ProcessMouse, HitTest or IntersectsAxisLine. IsMouseOver has only
        /// screen coordinates and hit-tests against this stored ray.
        /// </summary>
        [NonSerialized]
        private Ray m_lastRay;

        /// <summary>
        /// Gates that ProcessMouse and SetProperCursor check before starting a nib scale or an
        /// axis-body scroll.
        /// </summary>
        internal bool m_bAllowMouseScaling = true;
        internal bool m_bAllowMouseScrolling = true;

		[NonSerialized]
		internal bool m_bAxisChanged = false;

		/// <summary>
		/// Drag and scroll maths intersect both the mouse-down ray and the current ray with this
		/// plane, then subtract the two points along the axis dimension.
		/// </summary>
		[NonSerialized]
		internal Plane m_gridPlane = new Plane();	// Gridplane from the3dobject clicked

		[NonSerialized]
		internal double m_dZeroState = 0;

        #region MouseInteraction

        /// <summary>
        /// Read and written through CornerAlignment.
        /// </summary>
        internal AxisAlignment3D m_alignment;

        internal AxisTitle3D m_title;
        internal AxisTitle3D m_units;
        internal bool m_bReversed;             // Set true if you want to have low values higher and the high values lower on the graph.

        internal Material3D m_material;          // Axis material

        internal AxisDragNib3D m_axisDragNib;         // Scale nib appearance

        internal bool m_bMouseDragSnapToDiv;	// Enable axis scrolling or scaling with mouse snaps to divisions

        /// <summary>
        /// Boxes that HitTest tests in a fixed order: minimum nib, maximum nib, selection box, then
        /// axis line. A selection box of zero size makes HitTest report no hit.
        /// </summary>
        [NonSerialized]
        internal SharpDX.BoundingBox m_selectionBox;		// This is used in main selection !!!
        [NonSerialized]
        internal SharpDX.BoundingBox m_minNibBox;		// This is used in scaling nibs
        [NonSerialized]
        internal SharpDX.BoundingBox m_maxNibBox;		// This is used in scaling nibs
        [NonSerialized]
        internal SharpDX.BoundingBox m_axisLineBox;		// This is for the main axis line

        /// <summary>
        /// Screen coordinates captured on mouse-down. CalcLogDragValue and the log scroll branch
        /// build the starting ray from them.
        /// </summary>
        [NonSerialized]
        private int m_iMouseDownX;	// Mouse position when action is clicked (move / scale)
        [NonSerialized]
        private int m_iMouseDownY;	// Mouse position when action is clicked (move / scale)
        [NonSerialized]
        private double m_dDragStartMinimum;		// Temp values for the interaction actions
        [NonSerialized]
        private double m_dDragStartMaximum;		// Temp values for the interaction actions
        /// <summary>
        /// Copies of ZE and YE taken on mouse-down. CalcLogDragValue puts them back temporarily so
        /// log conversions use the range as it was when the drag began.
        /// </summary>
        [NonSerialized]
        private double m_dDragStartLogMinimum;		// Temp values for the interaction actions
        [NonSerialized]
        private double m_dDragStartLogMaximum;		// Temp values for the interaction actions
        /// <summary>
        /// Distance from the ray origin to the hit point, set by HitTest on every hit.
        /// </summary>
        [NonSerialized]
        internal float m_fMouseDistance;	// Distance from mouse to object
        /// <summary>
        /// Filled through the out parameter of HitTest in IsMouseOver, then read by ProcessMouse to
        /// decide which action a press starts.
        /// </summary>
        [NonSerialized]
        internal AxisPart m_mouseOverPart = AxisPart.None;	// Different parts of the 3D axis can be selected with mouse
        [NonSerialized]
        internal AxisAction m_mouseAction = AxisAction.None;

        #endregion MouseInteraction

        #region Construction

        /// <summary>
        /// m_valueType is set before Construct runs, and Construct then sets the rest of the
        /// defaults and creates the title, units, material and drag nib.
        /// </summary>
        internal Axis3DBase(View3DBase owner, bool bAddToOwnerCollection, AxisDimension3D dimension)
			: base(owner)
		{
			m_bAddToOwnerCollection = bAddToOwnerCollection;

			m_dimension = dimension;

			// Define defaults
			m_valueType = AxisValueType.Number;

			Construct();			
		}


		/// <summary>
		/// The finalizer calls the same Dispose as explicit disposal. Because Dispose nulls the
		/// title and units, a second call skips disposing them again.
		/// </summary>
		~Axis3DBase()
		{
            Dispose();
		}

        /// <summary>
        /// The base is disposed first, then the two title objects. Each is set to null after
        /// disposal so repeated calls are harmless for these fields.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_title != null)
            {
				m_title.Dispose();
                m_title = null;
            }
            if (m_units != null)
            {
				m_units.Dispose();
                m_units = null;
            }
        }

        private void CreateMaterial()
        {
            m_material = new Material3D(this);
        }

        /// <summary>
        /// Builds the default title: a 10 point sans-serif font, the default title colour,
        /// alignment OutsideCenter, and a text shadow that has a style but is switched off.
        /// </summary>
        private void CreateTitle()
        {
            m_title = new AxisTitle3D(this);
            m_title.m_strTitleText = STR.ARCTION_VERSION;
            m_title.m_dAngle = 0;
            m_title.m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            m_title.m_color = DefaultColors.AxisTitle;
            // The shadow colour is computed by ChartTools.CalcGradient from the title colour and a
            // semi-transparent black with 50 as the last argument, so it follows the title colour.
            m_title.m_shadow.m_color = ChartTools.CalcGradient(m_title.m_color, Color.FromArgb(200, 0, 0, 0), 50);
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_bVisible = true;
            m_title.m_alignment = AxisTitleAlignment3D.OutsideCenter;
        }

        /// <summary>
        /// The units label starts hidden, set 8 units from the axis at the outside end, in a 9
        /// point sans-serif font.
        /// </summary>
        private void CreateUnits()
        {
            m_units = new AxisTitle3D(this);
            m_units.m_bVisible = false;
            m_units.m_dAngle = 0;
            m_units.m_dDistanceToAxis = 8;

            m_units.m_strTitleText = STR.xde1a4;
            m_units.m_alignment = AxisTitleAlignment3D.OutsideEnd;
            m_units.m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
            m_units.m_color = DefaultColors.AxisUnits;
            m_units.m_shadow.m_style = TextShadowStyle.Off;
        }

        /// <summary>
        /// The base creates the tick style first; this override then changes only colour, length
        /// and alignment, so other base defaults remain.
        /// </summary>
        protected override void CreateMajorGridStyle()
        {
            base.CreateMajorGridStyle();
            m_majorTickStyle.m_color = Color.Black;
            m_majorTickStyle.m_iLineLength = 2;
			m_majorTickStyle.m_enumAlignment = Alignment.Far;
        }

        protected override void CreateMinorTickStyle()
        {
            base.CreateMinorTickStyle();
            m_minorTickStyle.m_color = Color.DarkGray;
            m_minorTickStyle.m_iLineLength = 1;
			m_minorTickStyle.m_enumAlignment = Alignment.Far;
        }

        /// <summary>
        /// Both grid overrides make the grid visible with a solid pattern. The minor grid is a
        /// half-transparent gray (alpha 50) and the major grid a dark opaque gray.
        /// </summary>
        protected override void CreateMajorGrid()
        {
            base.CreateMajorGrid();
            m_majorGrid.m_bVisible = true;
			m_majorGrid.m_enumPattern = LinePattern.Solid;
            m_majorGrid.m_color = Color.FromArgb(40, 40, 40);
        }

        protected override void CreateMinorGrid()
        {
            base.CreateMinorGrid();
            m_minorGrid.m_bVisible = true;
            m_minorGrid.m_color = Color.FromArgb(50, Color.Gray);
			m_minorGrid.m_enumPattern = LinePattern.Solid;
        }

        protected void CreateDragNib()
        {
            m_axisDragNib = new AxisDragNib3D(this);
        }

        #endregion Construction

		/// <summary>
		/// This is called when axis is loaded from file
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
        {
			base.OnDeserialized(context);
        }

        /// <summary>
        /// Calls the base step and also marks the axis changed so it is rebuilt.
        /// </summary>
        internal override void NQB()
        {
            base.NQB();
			
			m_bChanged = true;
        }

        /// <summary>
        /// After deserialization the NonSerialized m_bChanged is false, so setting it here forces a
        /// rebuild.
        /// </summary>
        protected override void HandleDeserialization()
        {
            base.HandleDeserialization();

            m_bChanged = true;
        }

		/// <summary>
		/// Unlike SetMaterial and SetDragNib, a null title or units value is stored as null;
		/// Dispose and SetSubNodeOwners check for null before use.
		/// </summary>
		private void SetTitle(AxisTitle3D value)
        {
            m_title = value;
            if (m_title != null)
            {
                m_title.SetSubNodeOwners(this);
            }
        }

		private void SetUnits(AxisTitle3D value)
        {
            m_units = value;
            if (m_units != null)
            {
                m_units.SetSubNodeOwners(this);
            }
        }

		/// <summary>
		/// A null material or drag nib is replaced by a fresh default, so after these setters those
		/// fields are not null.
		/// </summary>
		private void SetMaterial(Material3D value)
        {
            m_material = value;
            if (m_material != null)
            {
                m_material.SetSubNodeOwners(this);
            }
            else
            {
                CreateMaterial();
            }
        }

		private void SetDragNib(AxisDragNib3D value)
        {
            m_axisDragNib = value;
            if (m_axisDragNib != null)
            {
                m_axisDragNib.SetSubNodeOwners(this);
            }
            else
            {
                CreateDragNib();
            }
        }

		/// <summary>
		/// Runs the base NQB directly rather than this class's override, then drops the cached
		/// maximum DX nodes and marks the axis changed.
		/// </summary>
		internal void InvalidateDxObjects()
        {
            base.NQB();

            m_dxMaximum1 = null;
            m_dxMaximumList1 = null;

            m_dxMaximum2 = null;
            m_dxMaximumList2 = null;
			
			m_bChanged = true;
        }

		/// <summary>
		/// Converts a centred position to a value. The position is shifted by half the length so it
		/// runs from 0 to length, then scaled by range/length. With minimum 0, maximum 100 and
		/// length 200: position 0 gives 100 × 0.5 = 50, and position -100 gives 0. With
		/// m_bReversed, -100 gives 100 instead.
		/// </summary>
		internal double PositionToValue(double pos, double length)
        {
            double ratio = 0;
            if (m_scaleType == AxisScaleType.Linear)
            {
                double range = m_dMaximum - m_dMinimum;
                // A zero length leaves the ratio at 0, so every position returns m_dMinimum.
                if (length != 0)
                    ratio = range / length;

                // Added m_bReversed in the return values
                if (m_bReversed)
                    return m_dMinimum + ((length / 2.0) - pos) * ratio;
                else
                    return m_dMinimum + ((length / 2.0) + pos) * ratio;
            }
            else
            {
               // Any scale type other than Linear is handled as logarithmic.
               return LogPositionToValue(pos, length);
            }
        }

        /// <summary>
        /// Interpolates linearly in the exponent and raises m_dLogBase to the result. For example,
        /// with base 10, JUB(m_dMinimum) = 0 and YE − ZE = 2, length 200 and position 0, the
        /// exponent is 0 + 2 × 100 / 200 = 1, giving 10.
        /// </summary>
        private double LogPositionToValue(double pos, double length)
        {
            // Get logMinimum and Range
            double logMinimum = JUB(m_dMinimum);
            // The span of the exponent is taken from YE and ZE, while the start comes from JUB of
            // the current minimum.
            double logRange = YE - ZE;

            // Formula Pow(Engine.m_dLogBase, LogMinimum + LogRange * (pos -length / 2) / Length )
            if (m_bReversed)
            {
                double pow = logMinimum + logRange * ((length / 2.0) - pos) / length;
                return Math.Pow(m_dLogBase, pow);
            }
            else
            {
                double pow = logMinimum + logRange * ((length / 2.0) + pos) / length;
                return Math.Pow(m_dLogBase, pow);
            }
        }

		/// <summary>
		/// This is the inverse of PositionToValue. With minimum 0, maximum 100 and length 200, the
		/// ratio is 2, so value 25 maps to -100 + 50 = -50, or to 100 − 50 = 50 when reversed.
		/// </summary>
		internal float ValueToPosition(double val, double length)
        {
            double ratio = 0;
            if (m_scaleType == AxisScaleType.Linear)
            {
                // A zero-width range leaves the ratio at 0, so every value lands at the low end:
                // -length/2, or +length/2 when reversed.
                if (m_dMaximum - m_dMinimum != 0)
                    ratio = length / (m_dMaximum - m_dMinimum);

                // Added m_bReversed in the return values
                if (m_bReversed)
                    return (float)((length / 2.0) - ((val - m_dMinimum) * ratio));
                else
                    return (float)(-length / 2.0 + ((val - m_dMinimum) * ratio));
            }
            else
            {
                return LogValueToPosition(val, (float)length);
            }
        }

        /// <summary>
        /// Places JUB(val) proportionally between ZE and YE. With ZE = 0, YE = 2, length 200 and
        /// JUB(val) = 1, the result is -100 + 100 = 0.
        /// </summary>
        internal float LogValueToPosition(double val, float length)
        {
            float position = 0;

            // Negative values are raised to 0 before JUB is applied.
            if (val < 0)
                val = 0;


            // Added m_bReversed in the return values
            if (m_bReversed)
            {
                position = length / 2 - (float)((JUB(val) - ZE) * length / (YE - ZE));
            }
            else
            {
                position = -length / 2 + (float)((JUB(val) - ZE) * length / (YE - ZE));
            }

            return position;
        }

        #region CalculationForMajorDivisions

        /// <summary>
        /// Produces the text of the maximum value in the format its value type uses.
        /// CalculateMajorDivisions measures this text to decide how many labels fit.
        /// </summary>
        internal string GetMaximumFormattedValueAsString()
        {
			string str = m_dMaximum.ToString(STR.O289);

            if (m_valueType == AxisValueType.Number)
            {
                str = m_dMaximum.ToString(STR.O289);
            }
            else if (m_valueType == AxisValueType.Time)
            {
                // The time format string is chosen by MUB from the width of the range, so narrow
                // ranges can show finer units.
                string tsStr = AxisBase.MUB(m_dMaximum - m_dMinimum);
                if (m_dMaximum >= 0)
                {
                    // Seconds become ticks counted from DateTime's zero value. If the conversion
                    // throws, the text falls back to DateTime.MaxValue.
                    DateTime time = DateTime.MaxValue;
                    try
                    {
                        TimeSpan timeSpan = TimeSpan.FromSeconds(m_dMaximum);
                        time = new DateTime(timeSpan.Ticks);
                    }
                    catch
                    {
                    }
                    str = time.ToString(tsStr);
                }
                else
                {
                    
                    // A negative value is formatted from its magnitude, and the STR.xde1da prefix
                    // is put in front.
                    DateTime time = DateTime.MaxValue;
                    try
                    {
                        TimeSpan timeSpan = TimeSpan.FromSeconds(-m_dMaximum);
                        time = new DateTime(timeSpan.Ticks);
                    }
                    catch
                    {
                    }
                    str = STR.xde1da + time.ToString(tsStr);
                }
            }
            else if (m_valueType == AxisValueType.DateTime)
            {
                string tsStr = AxisBase.MUB(m_dMaximum - m_dMinimum);
                if (m_dMaximum >= 0)
                {
                    DateTime time = DateTime.MaxValue;
                    try
                    {
                        TimeSpan timeSpan = TimeSpan.FromSeconds(m_dMaximum);
                        time = new DateTime(timeSpan.Ticks);
                        // Origin fields are offsets from 1: an origin of year 5, month 3, day 1
                        // adds 4 years and 2 months and no days.
                        if (m_iDateOriginYears - 1 != 0)
                            time = time.AddYears(m_iDateOriginYears - 1);
                        if (m_iDateOriginMonths - 1 != 0)
                            time = time.AddMonths(m_iDateOriginMonths - 1);
                        if (m_iDateOriginDay - 1 != 0)
                            time = time.AddDays(m_iDateOriginDay - 1);
                    }
                    catch
                    {
                    }
                    str = time.ToString(tsStr);
                }
                else
                {
                    DateTime time = DateTime.MaxValue;
                    try
                    {
                        TimeSpan timeSpan = TimeSpan.FromSeconds(-m_dMaximum);
                        time = new DateTime(timeSpan.Ticks);
                        if (m_iDateOriginYears - 1 != 0)
                            time = time.AddYears(m_iDateOriginYears - 1);
                        if (m_iDateOriginMonths - 1 != 0)
                            time = time.AddMonths(m_iDateOriginMonths - 1);
                        if (m_iDateOriginDay - 1 != 0)
                            time = time.AddDays(m_iDateOriginDay - 1);
                    }
                    catch
                    {
                    }
                    str = STR.xde1da + time.ToString(tsStr);
                }
            }
            else
            {

                // For value types other than Number, Time and DateTime, X and Z go through
                // FormatAxisValue with the same appendage, while Y uses the plain number format.
                if (m_dimension == AxisDimension3D.X)
                {
                    str = this.FormatAxisValue(m_dMaximum, "", STR.TickAppendageX);
                }
                else if (m_dimension == AxisDimension3D.Y)
                {
                    str = m_dMaximum.ToString(STR.O289);
                }
                else if (m_dimension == AxisDimension3D.Z)
                {
                    str = this.FormatAxisValue(m_dMaximum, "", STR.TickAppendageX);
                }
            }
            return str;
        }

        /// <summary>
        /// Calculates number of major divisions and major division magnitude.
        /// </summary>
        internal double[] CalculateMajorDivisions(Vector2 positionAxisMin, Vector2 positionAxisMax, out string strError)
        {
            int iDivisions = 1;
            // The measured rectangle of the maximum label stands in for the size of every label
            // when spacing the divisions.
            string strValue = GetMaximumFormattedValueAsString();
            Rectangle rect = this.B.m_rd.HI(strValue, m_labelsFont);

            // Calculate Major Division Magnitude & Count.
            double dMajorDivMagnitude = CalculateMajorDivisionMagnitude(positionAxisMin, positionAxisMax, out iDivisions, rect);

            // A NaN magnitude stops the calculation with an error text and a null table, so KUB is
            // never called with it.
            if (Double.IsNaN(dMajorDivMagnitude))
            {
                strError = STR.xde104;
                return null;
            }

            return KUB(dMajorDivMagnitude, m_dMinimum, m_dMaximum, out strError);
        }

        /// <summary>
        /// Fits as many labels as the on-screen axis length allows. Each label takes its measured
        /// space plus m_dAutoDivSpacePercent percent. For example, an axis 300 pixels long, with 40
        /// pixels of space and 50 percent, gives 300 / 60 = 5 divisions, so a range of 100 has a
        /// magnitude of 20.
        /// </summary>
        internal double CalculateMajorDivisionMagnitude(Vector2 positionAxisMin, Vector2 positionAxisMax, out int iDivsOut, Rectangle rect)
        {
            int iDivisions;
            double dMajorDivMagnitude;

            float axisLength = (float)(positionAxisMin - positionAxisMax).Length();

            // Compute on screen length for max value.
            
            float fSpace = global::A.YH.F(rect, m_dLabelsAngle, (positionAxisMin - positionAxisMax));
            // The space used is at least the label's width and height, whatever YH.F returns for
            // the label angle.
            if (fSpace < rect.Width)
                fSpace = rect.Width;
            if (fSpace < rect.Height)
                fSpace = rect.Height;

            iDivisions = (int)(axisLength / (fSpace * (100.0 + m_dAutoDivSpacePercent) / 100.0));

            // With one division or none, the whole range becomes a single step.
            if (iDivisions <= 1)
                dMajorDivMagnitude = (m_dMaximum - m_dMinimum);
            else
                dMajorDivMagnitude = (m_dMaximum - m_dMinimum) / iDivisions;

            // Taking the absolute value and a floor of cdMinRange keeps the step positive and
            // non-zero, even for a reversed or empty range.
            dMajorDivMagnitude = Math.Max(Math.Abs(dMajorDivMagnitude), cdMinRange);

            // When the maximum falls on a step boundary (remainder below m_cdDIT), one more
            // division is reported so the last tick is drawn. In the example, 100 % 20 = 0, so 5
            // becomes 6.
            iDivsOut = iDivisions;

            // This is to make sure that the max_tick is visible.
            if ((m_dMaximum % dMajorDivMagnitude) < m_cdDIT)
                iDivsOut++;

            return dMajorDivMagnitude;
        }

        #endregion CalculationForMajorDivisions

		/// <summary>
		/// Gets list of BB grid walls that are related to this axis
		/// </summary>
		/// <returns></returns>
		public List<WallBase> GetGridWalls()
		{
            // Returns null when there is no owner. Otherwise it returns the owner's walls whose
            // UDD or VDD returns this axis.
            if (A == null)
                return null;

            List<WallBase> list = new List<WallBase>();
			
			foreach (WallBase w in (A as View3D).HLB)
			{
                // The else-if adds each wall once, even if both of its axis references point here.
                if (w.UDD() == this)
                    list.Add(w);
                else if (w.VDD() == this)
                    list.Add(w);
			}
			
            return list;
		}

        #region MouseInteraction

        /// <summary>
        /// Handles one mouse event for this axis. It uses m_mouseOverPart from an earlier hit test,
        /// may start or continue a scale or scroll drag, updates C, and returns whether anything
        /// visible changed.
        /// </summary>
        internal bool ProcessMouse(MouseEventArgs e, MouseEventType type, SharpDX.Ray Ray, FC HitObjectPosition)
        {
            // The ray is stored so IsMouseOver can hit-test again later using only screen
            // coordinates.
            m_lastRay = Ray;

            // These snapshots are compared at the end to set G, which tells whether the part, the
            // action or the state changed during this event.
            AxisPart initialMouseOverPart = m_mouseOverPart;
            AxisAction initialMouseAction = m_mouseAction;
            MouseItemBase.ObjectMouseState objectMouseState = C;

            // Base class mouse implementation.
            base.BQB(e, type, FC.C, true, false);

            View3DBase view = B.UL;
            bool bLeft = e.Button == MouseButtons.Left;
            bool bRight = e.Button == MouseButtons.Right;

            #region MouseMove

            // A left press on a nib records the mouse-down point and the current range. It returns
            // at once, so nothing more runs for that press.
            if (m_mouseOverPart == AxisPart.MinimumNib)
            {
                // Drag with mouse.
                if (m_bAllowMouseScaling && type == MouseEventType.Down)
                {
                    if (bLeft)
                    {
                        m_mouseAction = AxisAction.ScaleMinimum;
                        m_iMouseDownX = m_iMouseX;
                        m_iMouseDownY = m_iMouseY;
                        m_dDragStartMinimum = m_dMinimum;
                        m_dDragStartMaximum = m_dMaximum;
                        m_dDragStartLogMinimum = ZE;
                        m_dDragStartLogMaximum = YE;
                        return true;
                    }
                }
            }
            else if (m_mouseOverPart == AxisPart.MaximumNib)
            {
                // Drag with mouse.
                if (m_bAllowMouseScaling && type == MouseEventType.Down)
                {
                    if (bLeft)
                    {
                        m_mouseAction = AxisAction.ScaleMaximum;
                        m_iMouseDownX = m_iMouseX;
                        m_iMouseDownY = m_iMouseY;
                        m_dDragStartMinimum = m_dMinimum;
                        m_dDragStartMaximum = m_dMaximum;
                        m_dDragStartLogMinimum = ZE;
                        m_dDragStartLogMaximum = YE;
                        return true;
                    }
                }
            }

            // The ScaleMinimum and ScaleMaximum branches run on every later event while the action
            // is set, until the release handling clears it.
            double Pos1 = 0;
            double Pos2 = 0;

            if (m_mouseAction == AxisAction.ScaleMinimum)
            {
                C = MouseItemBase.ObjectMouseState.Drag;

                if (m_scaleType == AxisScaleType.Linear)
                {
                    // CalcMouseDownMove returns the values under the mouse-down point and under
                    // the current point, both read with the drag-start range. Their difference is
                    // the value offset.
                    if (CalcMouseDownMove(ref Ray, view, out Pos1, out Pos2))
                    {
                        double Result = 0;
                        // A reversed drag nib flips the sign of the offset. For example, moving
                        // from value 40 to 50 gives +10, or -10 when reversed.
                        if (m_axisDragNib.m_bReversed)
                            Result = Pos1 - Pos2;
                        else
                            Result = Pos2 - Pos1;

                        // The new minimum is based on the drag-start minimum, not the current one,
                        // so move events do not add up. Snapping passes the major division
                        // magnitude to ChartTools.RoundToNearestInterval.
                        if (m_bMouseDragSnapToDiv)
                        {
                            double newMinimum = ChartTools.RoundToNearestInterval(m_dDragStartMinimum + Result, m_dMajorDivMagnitude);

                            // The update is skipped when the new minimum would reach or pass the
                            // maximum, or when it has not changed.
                            if (newMinimum != m_dMinimum && newMinimum < m_dMaximum)
                                Minimum = newMinimum;
                        }
                        else
                        {
                            double newMinimum = m_dDragStartMinimum + Result;
                            if (newMinimum != m_dMinimum && newMinimum < m_dMaximum)
                                Minimum = newMinimum;
                        }
                    }
                }

                else
                {
                    // On a log scale the new value comes from a position offset computed against
                    // the drag-start range. ChartTools.F is applied with the log base when
                    // snapping is on.
                    double xNew = CalcLogDragValue(view, Ray, m_dDragStartMinimum);
                    double dz = xNew;
                    if (m_bMouseDragSnapToDiv)
                        dz = ChartTools.F(xNew, m_dLogBase);

                    // Check clamp
                    bool bClamped = false;
                    // Values below m_dZeroLogClamp are lifted to it. If the minimum is already at
                    // or below the clamp, the update is skipped entirely.
                    if (dz < m_dZeroLogClamp)
                    {
                        dz = m_dZeroLogClamp;
                        if (m_dMinimum <= m_dZeroLogClamp)
                            bClamped = true;
                    }

                    if (!bClamped && dz != m_dMinimum && dz < m_dMaximum)
                        Minimum = dz;
                }
            }

            else if (m_mouseAction == AxisAction.ScaleMaximum)
            {
                C = MouseItemBase.ObjectMouseState.Drag;

                if (m_scaleType == AxisScaleType.Linear)
                {
                    if (CalcMouseDownMove(ref Ray, view, out Pos1, out Pos2))
                    {
                        double Result = 0;
                        if (m_axisDragNib.m_bReversed)
                            Result = Pos1 - Pos2;
                        else
                            Result = Pos2 - Pos1;

                        if (m_bMouseDragSnapToDiv)
                        {
                            double newMaximum = ChartTools.RoundToNearestInterval(m_dDragStartMaximum + Result, m_dMajorDivMagnitude);
                            if (newMaximum != m_dMaximum && m_dMinimum < newMaximum)
                                Maximum = newMaximum;
                        }
                        else
                        {
                            double newMaximum = m_dDragStartMaximum + Result;
                            if (newMaximum != m_dMaximum && m_dMinimum < newMaximum)
                                Maximum = newMaximum;
                        }
                    }
                }

                else
                {
                    // The maximum takes the same log path as the minimum, without the clamp, but
                    // it still must stay above the minimum.
                    double xNew = CalcLogDragValue(view, Ray, m_dDragStartMaximum);

                    if (m_bMouseDragSnapToDiv)
                    {
                        xNew = ChartTools.F(xNew, m_dLogBase);
                    }

                    if (xNew != m_dMaximum && m_dMinimum < xNew)
                        Maximum = xNew;
                }
            }

            #endregion MouseMove


            // While scaling, or while the mouse is over a nib, the state shows as IdleMouseOver
            // unless a drag is already running. This also keeps a nib press from starting a
            // scroll.
            bool bDragging = m_mouseAction == AxisAction.ScaleMinimum || m_mouseAction == AxisAction.ScaleMaximum || m_mouseOverPart == AxisPart.MinimumNib || m_mouseOverPart == AxisPart.MaximumNib;
            if (bDragging && C != MouseItemBase.ObjectMouseState.Drag)
                C = MouseItemBase.ObjectMouseState.IdleMouseOver;

            // A left press on the axis body starts a scroll and returns at once, like a nib press.
            if (m_mouseOverPart == AxisPart.Axis && !bDragging)
            {
                if (m_bAllowMouseScrolling && type == MouseEventType.Down)
                {
                    if (bLeft)
                    {
                        m_mouseAction = AxisAction.Scroll;
                        m_iMouseDownX = m_iMouseX;
                        m_iMouseDownY = m_iMouseY;
                        m_dDragStartMinimum = m_dMinimum;
                        m_dDragStartMaximum = m_dMaximum;
                        m_dDragStartLogMinimum = ZE;
                        m_dDragStartLogMaximum = YE;
                        return true;
                    }
                }
            }

            // Scrolling moves both ends by the same amount, so the width of the range stays the
            // same.
            if (m_mouseAction == AxisAction.Scroll)
            {
                if (type == MouseEventType.Moved)
                {
                    C = MouseItemBase.ObjectMouseState.Drag;
                    double dScrollPos1, dScrollPos2;
                    double dMin = m_dMinimum;
                    double dMax = m_dMaximum;
                    double dNew1 = m_dMinimum;
                    double dNew2 = m_dMaximum;
                    bool bClamped = false;

                    if (m_scaleType == AxisScaleType.Linear)
                    {
                        if (CalcMouseDownMove(ref Ray, view, out dScrollPos1, out dScrollPos2))
                        {
                            // Mouse-down value minus current value: dragging towards higher values
                            // moves the range down, which keeps the grabbed value under the
                            // cursor.
                            double RealDistance = dScrollPos1 - dScrollPos2;
                            if (RealDistance != 1)
                            {
                                double range = (m_dMaximum - m_dMinimum);
                                // The new maximum adds the current range to the new minimum, so
                                // the span is kept. For example, with start 0..100 and a distance
                                // of 10, the result is 10..110.
                                dNew1 = m_dDragStartMinimum + RealDistance;
                                dNew2 = dNew1 + range;
                            }
                        }
                    }

                    else  // log axes
                    {
                        // On a log scale both ends are shifted by the same position offset on the
                        // plane. Each is converted back through ValueToPosition and
                        // PositionToValue, which keeps their span in position units.
                        SharpDX.Vector2 mouse = new SharpDX.Vector2(m_iMouseDownX, m_iMouseDownY);

                        // mouse down stuff
                        SharpDX.Ray newray2 = B.JDC(mouse);
                        SharpDX.Vector3 Point1;
                        m_gridPlane.Intersects(ref newray2, out Point1);

                        // mouse move
                        SharpDX.Vector3 Point2;
                        m_gridPlane.Intersects(ref Ray, out Point2);

                        float dis1 = 0, dis2 = 0;
                        float ph = 0;

                        if (this is AxisX3D)
                        {
                            ph = view.m_dimensions.m_fX;
                            dis1 = Point1.X;
                            dis2 = Point2.X;
                        }
                        else if (this is AxisY3D)
                        {
                            ph = view.m_dimensions.m_fY;
                            dis1 = Point1.Y;
                            dis2 = Point2.Y;
                        }
                        else if (this is AxisZ3D)
                        {
                            ph = view.m_dimensions.m_fZ;
                            dis1 = Point1.Z;
                            dis2 = Point2.Z;
                        }

                        // The coordinate along this axis is chosen by the concrete axis type. If
                        // this is none of the three types, the offset is zero and the length is
                        // zero.
                        dNew1 = PositionToValue(ValueToPosition(m_dDragStartMinimum, ph) + (dis1 - dis2), ph);
                        dNew2 = PositionToValue(ValueToPosition(m_dDragStartMaximum, ph) + (dis1 - dis2), ph);

                        // Check clamp
                        if (dNew1 < m_dZeroLogClamp)
                        {
                            dNew1 = m_dZeroLogClamp;
                            if (m_dMinimum <= m_dZeroLogClamp)
                                bClamped = true;
                        }

                    }
                    // A clamp that cannot lower the minimum further cancels the whole scroll step.
                    if (!bClamped)
                    {
                        // You dont need to check as the call to SetRange does it for you.
                        if (dNew1 != m_dMinimum || dNew2 != m_dMaximum)
                            SetRange(dNew1, dNew2);
                    }
                    // QUB receives the range as it was before this move event.
                    QUB(dMin, dMax);
                }
            }

            #region MouseUp

            // With no left or right button held, which includes plain hover moves, any action
            // ends. The cursor is reset if an action was active, and the state falls back to
            // IdleMouseOver or Idle depending on the hovered part.
            if (!bLeft && !bRight)
            {
                if (m_mouseAction != AxisAction.None)
                    SetChartCursor(MouseCursors.Default);
                m_mouseAction = AxisAction.None;
                if (m_mouseOverPart != AxisPart.None)
                    C = MouseItemBase.ObjectMouseState.IdleMouseOver;
                else
                    C = MouseItemBase.ObjectMouseState.Idle;
            }


            // A button release sets a non-idle state to Release and marks the axis for rebuild.
            if (type == MouseEventType.Up)
            {
                m_mouseAction = AxisAction.None;

                if (C != MouseItemBase.ObjectMouseState.Idle)
                {
                    C = MouseItemBase.ObjectMouseState.Release;
                    m_bChanged = true;
                }
            }

            #endregion MouseUp


            #region MouseClick

            // Clicks and double clicks change the state only when the mouse is over some part of
            // the axis.
            if (type == MouseEventType.Clicked)
            {
                if (m_mouseOverPart != AxisPart.None)
                {
                    C = MouseItemBase.ObjectMouseState.Selected;
                }
            }
            else if (type == MouseEventType.DoubleClicked)
            {
                if (m_mouseOverPart != AxisPart.None)
                {
                    C = MouseItemBase.ObjectMouseState.Open;
                }
            }

            #endregion MouseClick

            // G records whether this event changed the hovered part, the action or the state, and
            // m_bChanged follows it.
            G = (initialMouseOverPart != m_mouseOverPart) || initialMouseAction != m_mouseAction || objectMouseState != C;

            m_bChanged = G;

            // Also returns true while C differs from F, even if nothing changed in this event.
            return G || !(this.C == this.F);
        }

        /// <summary>
        /// Returns the value that dOldValue moves to when shifted by the distance the mouse has
        /// travelled along this axis on m_gridPlane, since mouse-down.
        /// </summary>
        private double CalcLogDragValue(View3DBase view, Ray Ray, double dOldValue)
        {
            Ray newray2 = B.JDC(new SharpDX.Vector2(m_iMouseDownX, m_iMouseDownY));
            SharpDX.Vector3 Point1;
            m_gridPlane.Intersects(ref newray2, out Point1);

            SharpDX.Vector3 Point2;
            m_gridPlane.Intersects(ref Ray, out Point2);

            double x = 0;
            double y = 0;
            // The current minimum, maximum, ZE and YE are saved, then replaced by the drag-start
            // values so the conversion uses the range as it was when the drag began. They are
            // restored before returning.
            double dMin = m_dMinimum;
            double dMax = m_dMaximum;
            double start = YE, end = ZE;
            m_dMinimum = m_dDragStartMinimum;
            m_dMaximum = m_dDragStartMaximum;
            ZE = m_dDragStartLogMinimum;
            YE = m_dDragStartLogMaximum;

            // Each branch takes the drag-start position of dOldValue and adds the plane offset
            // along its own dimension. The offset's sign is flipped when the nib is reversed, and
            // the view size along that dimension is the length.
            if (this is AxisX3D)
            {
                float f1 = this.ValueToPosition(dOldValue, view.m_dimensions.m_fX);

                // Added m_bReversed in the return values
                if (m_axisDragNib.m_bReversed)
                    x = f1 + (Point1.X - Point2.X);
                else
                    x = f1 + (Point2.X - Point1.X);
                y = view.m_dimensions.m_fX;

            }
            else if (this is AxisY3D)
            {
                float f1 = this.ValueToPosition(dOldValue, view.m_dimensions.m_fY);

                // Added m_bReversed in the return values
                if (m_axisDragNib.m_bReversed)
                    x = f1 + (Point1.Y - Point2.Y);
                else
                    x = f1 + (Point2.Y - Point1.Y);
                y = view.m_dimensions.m_fY;

            }
            else if (this is AxisZ3D)
            {
                float f1 = this.ValueToPosition(dOldValue, view.m_dimensions.m_fZ);

                // Added m_bReversed in the return values
                if (m_axisDragNib.m_bReversed)
                    x = f1 + (Point1.Z - Point2.Z);
                else
                    x = f1 + (Point2.Z - Point1.Z);
                y = view.m_dimensions.m_fZ;
            }
            
            // The conversion must run before the restore below, while the drag-start range is
            // still in place.
            double dz = this.PositionToValue(x, y);

            m_dMinimum = dMin;
            m_dMaximum = dMax;

            ZE = end;
            YE = start;

            return dz;
        }


        /// <summary>
        /// Gives the values under the point (I, J) and under the current ray, both read on
        /// m_gridPlane with the drag-start range. It returns false only when this is none of the
        /// three concrete axis types.
        /// </summary>
        private bool CalcMouseDownMove(ref SharpDX.Ray Ray, View3DBase view, out double Pos1, out double Pos2)
        {
            Pos1 = 0;
            Pos2 = 0;

            // Mouse down position
            Ray newray2 = B.JDC(new SharpDX.Vector2(I, J));
            // The intersection results are not checked, so the points are used as the SharpDX
            // intersection leaves them.
            SharpDX.Vector3 Point1;
            Point1 = new SharpDX.Vector3();
            m_gridPlane.Intersects(ref newray2, out Point1);

            // mouse move - this is the current mouse position.
            SharpDX.Vector3 Point2;
            Point2 = new SharpDX.Vector3();
            m_gridPlane.Intersects(ref Ray, out Point2);

            double dz = 0;
            double dz2 = 0;

            float f;
            if (this is AxisX3D)
            {
                dz = Point1.X;
                dz2 = Point2.X;
                f = this.B.m_view3D.m_dimensions.m_fX;
            }
            else if (this is AxisY3D)
            {
                dz = Point1.Y;
                dz2 = Point2.Y;
                f = this.B.m_view3D.m_dimensions.m_fY;
            }
            else if (this is AxisZ3D)
            {
                dz = Point1.Z;
                dz2 = Point2.Z;
                f = this.B.m_view3D.m_dimensions.m_fZ;

            }
            else
                return false;

            // The range is swapped to the drag-start values only for the two conversions, then
            // restored, so earlier move events in the same drag do not change the scale.
            double dMin = m_dMinimum;
            double dMax = m_dMaximum;

            m_dMinimum = m_dDragStartMinimum;
            m_dMaximum = m_dDragStartMaximum;

            Pos1 = this.PositionToValue(dz, f);
            Pos2 = this.PositionToValue(dz2, f);

            m_dMinimum = dMin;
            m_dMaximum = dMax;

            return true;
        }



        internal void CalcMouseMove(int iMouseX, int iMouseY, double dStartMinimum, double dStartMaximum, out double Pos1, out double Pos2)
        {
            // Save old values
            int iOldX = I;
            int iOldY = J;
            I = this.B.m_view3D.m_pnMouseDownCoord.X;
            J = this.B.m_view3D.m_pnMouseDownCoord.Y;
            m_iMouseX = iMouseX;
            m_iMouseY = iMouseY;
            m_dDragStartMinimum = dStartMinimum;
            m_dDragStartMaximum = dStartMaximum;

            // Get Ray
            SharpDX.Ray Ray = B.JDC(new SharpDX.Vector2(m_iMouseX, m_iMouseY));
            // The result flag is ignored; Pos1 and Pos2 stay 0 if the axis type is not recognized.
            CalcMouseDownMove(ref Ray, B.m_view3D, out Pos1, out Pos2);

            // restore values
            I = iOldX;
            J = iOldY;
        }


        /// <summary>
        /// Set the mouse cursor
        /// </summary>
        public override void SetProperCursor()
        {
            // In the Selecting and IdleMouseOver states, Scroll3D is shown when scaling is allowed
            // and the action or hovered part is a nib, or when scrolling is allowed at all.
            // Release, Drag and Selected show Scroll3D regardless of the flags.
            if (C == MouseItemBase.ObjectMouseState.Selecting)
            {
                if (m_bAllowMouseScaling &&
                     (m_mouseAction == AxisAction.ScaleMinimum || m_mouseAction == AxisAction.ScaleMaximum)
                    )
                    SetChartCursor(MouseCursors.Scroll3D);
                else if (m_bAllowMouseScrolling)
                    SetChartCursor(MouseCursors.Scroll3D);
                else SetChartCursor(MouseCursors.Default);
            }
            else if (C == MouseItemBase.ObjectMouseState.IdleMouseOver)
            {
                if (m_bAllowMouseScaling &&
                     (m_mouseOverPart == AxisPart.MinimumNib || m_mouseOverPart == AxisPart.MaximumNib)
                    )
                    SetChartCursor(MouseCursors.Scroll3D);
                else if (m_bAllowMouseScrolling)
                    SetChartCursor(MouseCursors.Scroll3D);
                else SetChartCursor(MouseCursors.Default);
            }
            else if (C == MouseItemBase.ObjectMouseState.Release
                || C == MouseItemBase.ObjectMouseState.Drag
                || C == MouseItemBase.ObjectMouseState.Selected)
            {
                SetChartCursor(MouseCursors.Scroll3D);
            }
            else
                SetChartCursor(MouseCursors.Default);
        }

        #endregion MouseInteraction



        #region Collision

        /// <summary>
        /// Returns false before any renderer exists. The x and y values are passed on, but HitTest
        /// decides from the stored ray, and the hit part is written into m_mouseOverPart.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            if (B == null || B.m_rd == null)
                return false;

            float f = 0;
            return HitTest(x, y, m_lastRay, out f, out m_mouseOverPart);
        }

        /// <summary>
        /// Returns the first hit in priority order: minimum nib, maximum nib, then the axis body as
        /// the selection box or the axis line box. The distance from the ray origin is returned for
        /// the hit that is reported.
        /// </summary>
        internal bool HitTest(int x, int y, Ray Ray, out float f, out AxisPart Type)
        {
            f = float.MaxValue;
            Type = AxisPart.None;

            m_lastRay = Ray;

            // With mouse interaction off, the result is None and the distance stays at
            // float.MaxValue.
            if (!m_bMouseInteraction)
                return false;

            // A selection box whose corners coincide means there is nothing to hit yet, so the nib
            // boxes are not tested either.
            if ((m_selectionBox.Maximum - m_selectionBox.Minimum).LengthSquared() == 0)
                return false;


            Vector3 ppp = new Vector3();


            // Nibs are tested before the body, so a press where they overlap starts scaling rather
            // than scrolling.
            if (Ray.Intersects(ref m_minNibBox, out ppp))
            {
                f = Vector3.Distance(Ray.Position, ppp);
                Type = AxisPart.MinimumNib;
                m_bChanged = true;
                m_fMouseDistance = f;
                return true;
            }


            if (Ray.Intersects(ref m_maxNibBox, out ppp))
            {
                f = Vector3.Distance(Ray.Position, ppp);
                Type = AxisPart.MaximumNib;
                m_bChanged = true;
                m_fMouseDistance = f;
                return true;
            }

            // The line box is tested only if the selection box misses, and a hit on either counts
            // as the Axis part.
            bool bHit = Ray.Intersects(ref m_selectionBox, out ppp);
            if (!bHit)
                bHit = Ray.Intersects(ref m_axisLineBox, out ppp);

            if (bHit)
            {
                f = Vector3.Distance(Ray.Position, ppp);
                Type = AxisPart.Axis;
                m_bChanged = true;
                m_fMouseDistance = f;
                return bHit;
            }

            return false;
        }

        /// <summary>
        /// Tests only the axis line box and leaves the nibs and the selection box out. The distance
        /// stays at float.MaxValue on a miss.
        /// </summary>
        internal bool IntersectsAxisLine(Ray ray, out float distance)
        {
            distance = float.MaxValue;

            m_lastRay = ray;

            Vector3 ppp;
            if (ray.Intersects(ref m_axisLineBox, out ppp))
            {
                distance = Vector3.Distance(ray.Position, ppp);
                return true;
            }

            return false;
        }

        #endregion Collision

        /// <summary>
        /// If AF is set, it is returned as it is. Otherwise linear ticks are built on the fly and
        /// log ticks come from HUB.
        /// </summary>
        public double[] GetMajorTicks()
        { 
            if (AF != null)
                return AF;


            if (m_scaleType == AxisScaleType.Linear)
            {
                double[] ret = new double[m_iMajorDivCount + 1];
                double dStep = (m_dMaximum - m_dMinimum) / m_iMajorDivCount;

                // The first and last entries are set to the exact ends rather than computed, so
                // rounding cannot move them. For example, 0..100 with 4 divisions gives 0, 25, 50,
                // 75, 100.
                ret[0] = m_dMinimum;
                for (int i = 1; i < m_iMajorDivCount; i++)
                {
                    ret[i] = m_dMinimum + i * dStep;
                }
                // With m_iMajorDivCount at 0 the array has a single slot, which ends up holding
                // the maximum.
                ret[m_iMajorDivCount] = m_dMaximum;
                return ret;
            }
            else
            {
                double[] ret = HUB();
                return ret;
            }
        }

        /// <summary>
        /// Returns the value at the point where the ray meets the axis line box, using the view
        /// size along the axis dimension. NaN means a miss.
        /// </summary>
        internal double GetValueAtRay(Ray ray)
        { 
            Vector3 vec;
            if (ray.Intersects(ref m_axisLineBox, out vec))
            {
                if (m_dimension == AxisDimension3D.X)
                    return PositionToValue(vec.X, B.UL.m_dimensions.m_fX);
                else if (m_dimension == AxisDimension3D.Y)
                    return PositionToValue(vec.Y, B.UL.m_dimensions.m_fY);
                else if (m_dimension == AxisDimension3D.Z)
                    return PositionToValue(vec.Z, B.UL.m_dimensions.m_fZ);
            }
            return double.NaN;
        }

        /// <summary>
        /// Like GetValueAtRay, but returns the raw coordinate along the axis dimension, without
        /// converting it to a value.
        /// </summary>
        internal float GetPositionAtRay(Ray ray)
        {
            Vector3 vec;
            if (ray.Intersects(ref m_axisLineBox, out vec))
            {
                if (m_dimension == AxisDimension3D.X)
                    return vec.X;
                else if (m_dimension == AxisDimension3D.Y)
                    return vec.Y;
                else if (m_dimension == AxisDimension3D.Z)
                    return vec.Z;
            }
            return float.NaN;
        }

        /// <summary>
        /// Re-parents each sub-object that exists to this axis and ORs their results into the base
        /// result.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
			bool bHandled = base.SetSubNodeOwners(ownerNode);

			// The list is NonSerialized, so a deserialized axis arrives here with it null.
			if (m_tempDxElements == null)
				m_tempDxElements = new List<GH>();
			
			if (m_material != null)
            {
                bHandled |= m_material.SetSubNodeOwners(this);
            }

            if (m_title != null)
            {
                bHandled |= m_title.SetSubNodeOwners(this);
            }

            if (m_units != null)
            {
                bHandled |= m_units.SetSubNodeOwners(this);
            }

            if (m_axisDragNib != null)
            {
                bHandled |= m_axisDragNib.SetSubNodeOwners(this);
            }
            
            return bHandled;
        }

        /// <summary>
        /// Every child change clears the cached DX nodes before the notification goes up, with this
        /// axis as the relayer.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            InvalidateDxObjects();
            base.ChildPropertyChanged(this, source, flags, param);
        }

        #region Public Properties

        /// <summary>
        /// Owner view.
        /// </summary>
        [Browsable(false), Description("Owner view.")]
        public View3DBase OwnerView
        {
            // Null when the owner is not a View3DBase.
            get
            {
               return this.A as View3DBase;
            }
        }

        /// <summary>
        /// Alignment in the corner of 3D chart space.
        /// </summary>
        [Description("Alignment in the corner of 3D chart space."), DefaultValue(AxisAlignment3D.Inside)]
        public AxisAlignment3D CornerAlignment
        {
            get
            {
                return m_alignment;
            }
            set
            {
                // InvalidateDxObjects runs here and again inside ChildPropertyChanged.
                m_alignment = value;

                // Pass property change notification to all subtree owner objects.
                InvalidateDxObjects();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Axis title.
        /// </summary>
        [Description("Axis title.")]
        public AxisTitle3D Title
        {
            get
            {
                return m_title;
            }
            set
            {
                // The title or units setter re-parents the new object, then notifies so the axis
                // is rebuilt.
                SetTitle(value);

                // Pass property change notification to all subtree owner objects.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Axis units.
        /// </summary>
        [Description("Axis units.")]
        public AxisTitle3D Units
        {
            get
            {
                return m_units;
            }
            set
            {
                SetUnits(value);

                // Pass property change notification to all subtree owner objects.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

		/// <summary>
		/// Set true if you want to have low values higher and the high values lower on the graph.
		/// </summary>
        [Description("Set true if you want to have low values higher and the high values lower on the graph."), DefaultValue(false)]
        public bool Reversed
        {
            get
            {
                return m_bReversed;
            }
            set
            {
                // Notifies with flags 2048, where the other setters in this class pass 0.
                m_bReversed = value;

                // Pass property change notification to all subtree owner objects.
                ChildPropertyChanged(this, this, 2048, "");
            }
        }

        /// <summary>
        /// Axis material.
        /// </summary>
        [Description("Axis material.")]
        public Material3D Material
        {
            get
            {
                return m_material;
            }
            set
            {
                // Assigning null installs a new default material or nib instead of leaving the
                // property empty.
                SetMaterial(value);

                // Pass property change notification to all subtree owner objects.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Scale nib appearance.
        /// </summary>
        [Description("Scale nib appearance.")]
        public AxisDragNib3D ScaleNibs
        {
            get
            {
                return m_axisDragNib;
            }
            set
            {
                SetDragNib(value);

                // Pass property change notification to all subtree owner objects.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

		/// <summary>
		/// Enable axis min and max values adjustment by mouse
		/// </summary>
		[Description("Enable axis min and max values adjustment by mouse."), DefaultValue(true)]
		public bool MouseScaling
		{
			get
			{
				return m_bAllowMouseScaling;
			}
			set
			{
				m_bAllowMouseScaling = value;
				
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Enable axis scrolling with mouse by mouse
		/// </summary>
		[Description("Enable axis scrolling with mouse by mouse."), DefaultValue(true)]
		public bool MouseScrolling
		{
			get
			{
				return m_bAllowMouseScrolling;
			}
			set
			{
				m_bAllowMouseScrolling = value;				

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Enable axis scrolling or scaling with mouse snaps to divisions
		/// </summary>
		[Description("Enable axis scrolling or scaling with mouse snaps to divisions."), DefaultValue(false)]
		public bool MouseDragSnapToDiv
		{
			get
			{
				return m_bMouseDragSnapToDiv;
			}
			set
			{
				m_bMouseDragSnapToDiv = value;
				// Turning snapping on also turns KeepDivCountOnRangeChange off. Turning snapping
				// off leaves that setting unchanged.
				if (m_bMouseDragSnapToDiv)
					KeepDivCountOnRangeChange = false;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

        #endregion

        /// <summary>
        /// Runs from the constructor after the base setup, and sets the axis defaults before the
        /// sub-objects are created.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            // Define defaults
            m_axisColor = DefaultColors.YAxis;
            m_dAxisThickness = 0.5;
            m_alignment = AxisAlignment3D.Outside;

            // The default range is 0..100.
            m_dMinimum = 0;
            m_dMaximum = 100;

            m_iLabelTickGap = 3;

            CreateMaterial();
            CreateTitle();
            CreateUnits();
            CreateDragNib();

            // The list of temporary DX elements starts empty, and SetSubNodeOwners recreates it if
            // it is null later.
            m_tempDxElements = new List<GH>();
        }
    }
	#endregion Axis3DBase
}
