/*
 * Builds and caches the circles and lines of a Smith chart grid, spacing them by pixel size rather
 * than by fixed value steps. Setters on the spacing properties mark the cache stale. RebuildGrid
 * then reseeds three static circles and repeatedly picks a rounded real value, hanging one new
 * circle under a parent from the opposite collection. UpdateSizes runs that rebuild when needed
 * and then recomputes dimensions and screen positions of every circle in parallel. Extra user grid
 * lines are built separately on each request and are not cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Extensions;
using ChartInternals;
using RenderPointFloat = Arction.RenderingDefinitions.PointFloat;

namespace Arction.WinForms.Charting
{
    internal class SmithGridAlgorithmDataBase
    {
		internal AxisSmith Axes;
		private double _spaceY;
		private bool m_isDecibels;

		/// <summary>
		/// Two lists indexed by the integer value of SmithCircleType; InitializeData puts the big
		/// circle in the Circular list and both edge lines in the Linear list.
		/// </summary>
		internal List<SmithCircle>[] m_circleCollections = new[] { new List<SmithCircle>(), new List<SmithCircle>() };

		internal SmithCircle[] m_staticCircles = new SmithCircle[3];                                                                    //0 big circle, 1 and 2 are left and right lines
		internal IList<GridOptionsSmithExtraLine>[] m_extraGridLines = new IList<GridOptionsSmithExtraLine>[2];                         //Data for extra grid lines

		private double _minimumY = double.NaN;
		private double _precisionY = double.NaN;
		private bool _resetcache = true;
		private double _spacingRatio = 2.0;
		private double _sizeMin = 80;
		private int _smithLevelsAfterSpace = 2;
		private bool _drawSpace = true;
		private bool _dirty = true;
		internal bool _multithreading = true;

        internal SmithGridAlgorithmDataBase(AxisSmith axes, double zKe0 = double.NaN)
		{
			Axes = axes;
			InitializeData(zKe0);
		}
		/// <summary>
		/// Clears both collections and re-adds the three static circles, creating them only once.
		/// The left line receives the negated seed value while the circle and right line receive it
		/// unchanged.
		/// </summary>
		internal void InitializeData(double zKe0)
		{
			foreach (var circleCollection in m_circleCollections)
			{
				circleCollection.Clear();
			}

			//BUILD default area
			for (int i = 0; i < 3; i++)
			{
				if (m_staticCircles[i] == null)
				{
					m_staticCircles[i] = new SmithCircle(this, i == 0 ? SmithCircleType.Circular : SmithCircleType.Linear, null, Double.NaN, 0);
				}
			}

			m_circleCollections[(int)SmithCircleType.Circular].Add(m_staticCircles[0]);
			m_circleCollections[(int)SmithCircleType.Linear].Add(m_staticCircles[1]);
			m_circleCollections[(int)SmithCircleType.Linear].Add(m_staticCircles[2]);

			//Build Static circles start 
			m_staticCircles[0].ZKe = zKe0;
			m_staticCircles[1].ZKe = -zKe0;
			m_staticCircles[2].ZKe = zKe0;

			//Calc default circle dimensions
			foreach (var staticCircle in m_staticCircles)
				staticCircle.UpdateDimensions();
		}

		internal double MinimumStepY
		{
			get
			{
				return _minimumY;
			}
			set
			{
				if (_minimumY != value)
				{
					_minimumY = value;
					_resetcache = true;
				}
			}
		}
		/// <summary>
		/// In decibel mode a precision change does not mark the grid dirty, since GetNextReal only
		/// reads _precisionY outside decibel mode.
		/// </summary>
		internal double PrecisionY
		{
			get
			{
				return _precisionY;
			}
			set
			{
				if (_precisionY != value)
				{
					_precisionY = value;
					if (!(m_isDecibels))
					{
						_dirty = true;
					}
				}
			}
		}
        internal double SpacingRatioY
        {
			get
			{
				return _spacingRatio;
			}
			set
			{
				if (_spacingRatio != value)
				{
					_spacingRatio = value;
					_dirty = true;
				}
			}
		}

        internal double SizeMin
        {
			get
			{
				return _sizeMin;
			}
			set
			{
				if (_sizeMin != value)
				{
					_sizeMin = value;
					_dirty = true;
				}
			}
		}
		internal double SpaceY
		{
			get
			{
				return _spaceY;
			}
			set
			{
				if (_spaceY != value)
				{
					_spaceY = value;
					_dirty = true;
				}
			}
		}
		internal int LevelToHighlighteAfterSpace
		{
			get
			{
				return _smithLevelsAfterSpace;
			}

			set
			{
				if (_smithLevelsAfterSpace != value)
				{
					_smithLevelsAfterSpace = value;
					_dirty = true;
				}
			}
		}
		/// <summary>
		/// Unlike the other setters, this one leaves _dirty unchanged, so toggling it never
		/// triggers a rebuild.
		/// </summary>
		internal bool DrawSpace
		{
			get
			{
				return _drawSpace;
			}
			set
			{
				if (_drawSpace != value)
				{
					_drawSpace = value;
				}
			}
		}
		internal bool IsDB
		{
			get
			{
				return m_isDecibels;
			}
			set
			{
				if (m_isDecibels != value)
				{
					m_isDecibels = value;
					_dirty = true;
				}
			}
		}

        /// <summary>
        /// Creates new circles on each call from the per-type extra line options and returns only
        /// the visible ones, already sized and positioned for the given rectangle.
        /// </summary>
        internal List<SmithCircle> GetExtraSmithGridLines(SmithCircleType circleType, RectangleF screenRectangle)
        {
            var lineCollection = new List<SmithCircle>();
            if (m_extraGridLines[circleType.ToInt()] != null)
                foreach (var item in m_extraGridLines[circleType.ToInt()])
                {
                    var extraLine = new SmithCircle(this, circleType, null, Axes.NormImg(item.Value));
                    if (item.Visible)
                    {
                        extraLine.StyleRef = item;
                        extraLine.UpdateDimensions();
                        extraLine.UpdateXy(screenRectangle);
                        lineCollection.Add(extraLine);
                    }
                }
            return lineCollection;
        }
        internal void AddCircle(SmithCircle circle)
		{
			m_circleCollections[circle.ForType.ToInt()].Add(circle);
		}
		/// <summary>
		/// Circular and linear items share one index range. For example, with 3 circular and 2
		/// linear items, index 3 maps to the first linear circle. Dimensions are recomputed only
		/// after a real rebuild, and positions only when _multithreading is set.
		/// </summary>
		internal void UpdateSizes(RectangleF plotRect)
        {
            bool rebuilt = RebuildGrid();
            int circularCount = m_circleCollections[0].Count;
            int totalCount = circularCount + m_circleCollections[1].Count;

            Parallel.For(0, totalCount, ParallelSettings.Options, (index) =>
            {
                var item = index < circularCount ? m_circleCollections[0][index] : m_circleCollections[1][index - circularCount];
                if (rebuilt)
                {
                    item.UpdateDimensions();
                }
                if (_multithreading)
                {
                    item.UpdateXy(plotRect);
                }
            });
		}
		/// <summary>
		/// Returns true only when a full rebuild ran. A change to MinimumStepY sets _resetcache,
		/// and the other spacing setters set _dirty; either one forces work here.
		/// </summary>
		internal bool RebuildGrid()
		{
			if (Axes == null)
			{
				throw new Exception("Smith axes are not assigned.");
			}
			if (!_resetcache && !_dirty)
			{
				return false;
			}

			// The seed value is a third of the minimum pixel size beyond _minimumY, rounded in
			// absolute units and then normalized back.
			var nextReal = Axes.NormReal(Math.Round(Axes.AbsReal(Arction.WinForms.Charting.Axes.AxisSmithBase.ZKE(_sizeMin / 3.0, _minimumY))));

			InitializeData(nextReal);

			// This early exit leaves both flags set, so every later call rebuilds again until
			// _sizeMin no longer exceeds _minimumY.
			if (_sizeMin > _minimumY)
			{
				return false;
			}

			var reps = 0;
			double lastReal = nextReal;

			int j = 1;
			while (true)
			{
				var deb = "";
				var maxReal = GetMaxReal(nextReal);
				if (maxReal <= 0)
					break;
				nextReal = GetNextReal(maxReal, nextReal, ref deb);

				// A step that fails to decrease is tolerated six times in total, since reps is
				// never reset; the seventh such step throws.
				if (lastReal <= nextReal)
				{
					if(reps++ > 5)
					{
						throw new Exception(StringTranslation.Sm0000a);
					}
				}
				lastReal = nextReal;

				// Each pass adds one circle to the Linear list, then one to the Circular list,
				// each parented on a circle of the opposite type.
				for (int i = 1; i >= 0; i--)
				{
					int lIndex = m_circleCollections[i].Count - 1;
					var lcnt = m_circleCollections[i][lIndex];
					var types = m_circleCollections[ExtensionsClass.AntiType(lcnt.ForType)];
					int index = types.Count - 1;
					SmithCircle sh = null;
					RenderPointFloat pt = RenderPointFloat.NaN;

					for (index = types.Count - 1; index >= 0; --index)
					{
						sh = types[index];

						pt = sh.GetPointByReal(nextReal).ToSafe();

						if (sh.ParentCircle == null)
						{
							break;
						}
						// The default gap in pixels is, for example, 80 / 2 - _spaceY = 40 -
						// _spaceY. Within _smithLevelsAfterSpace levels of the candidate's parent
						// it is halved to 20 - _spaceY.
						var qty = (_sizeMin / _spacingRatio - _spaceY); // [px]

						// Steps back to an earlier circle in list i until its parent lies below
						// the candidate's level.
						while (lcnt.ParentCircle != null && lcnt.ParentCircle.ZKRealNorm >= sh.ZKRealNorm)
						{
							lcnt = m_circleCollections[i][--lIndex];
						}
						if (lcnt.ParentCircle != null && lcnt.ParentCircle.ZKRealNorm + _smithLevelsAfterSpace >= sh.ZKRealNorm)
						{
							qty = (_sizeMin / _spacingRatio) * 0.5 - _spaceY;
						}

						RenderPointFloat next = lcnt.GetPointByReal(sh.ZKe).ToSafe();
						// The search stops at the first parent, scanning from the newest, whose
						// crossing point lies closer than the gap to the reference circle;
						// otherwise it ends at a root circle.
						if (pt.DistanceTo(next) < qty)
						{
							break;
						}
					}

					// The crossing point is converted from screen coordinates to chart values to
					// become the new circle's middle.
					PointFloat ptX = pt.ToFloat();
					Axes.CoordinateMapper.CoordsToUCValue(ref ptX, false);
					var cNew = new SmithCircle(this, ExtensionsClass.SameType(sh.ForType), sh, nextReal, j);
					cNew.Middle = ptX.ToSafe();
					cNew.Debug = deb;

					if (sh.ForType == SmithCircleType.Circular)
					{
						cNew.UpdateDimensions();
						sh.AddNested(cNew);
					}
					sh.AddSplit(cNew);
				}
				++j;
			}

			_resetcache = false;
			_dirty = false;
			return true;
		}
		/// <summary>
		/// Takes the larger of two bounds. One is the value _sizeMin pixels further along the axis
		/// scale. The other is the value found _sizeMin pixels from the last linear circle's center
		/// along its angle, with the Y offset negated before it is added in screen space.
		/// </summary>
		private double GetMaxReal(double currentReal)
		{
			double byStep = Arction.WinForms.Charting.Axes.AxisSmithBase.ZKE(Arction.WinForms.Charting.Axes.AxisSmithBase.XKE(currentReal, _minimumY) + _sizeMin, _minimumY);
			var lastLine = m_circleCollections[1][Math.Max(m_circleCollections[1].Count - 1, 0)];
			RenderPointFloat offset = RenderPointFloat.FromAngle(Extensions.Extensions.DegToRad(lastLine.Angle), _sizeMin);
			offset.Y *= -1f;
			RenderPointFloat screenPoint = Axes.CoordinateMapper.UCValueToCoords(lastLine.Center, false) + offset;
			double byScreen = Axes.NormImg(Axes.CoordToValue(screenPoint.ToFloat(), false).ImgValue);
			return Math.Max(byStep, byScreen);
		}
		/// <summary>
		/// Picks a rounded value at or below maxReal. delta is the value span of half a _sizeMin
		/// step, and it sets the rounding granularity.
		/// </summary>
		private double GetNextReal(double maxReal, double currentReal, ref string debug)
		{
			double result = double.NaN;
			double halfStep = Arction.WinForms.Charting.Axes.AxisSmithBase.ZKE(Arction.WinForms.Charting.Axes.AxisSmithBase.XKE(maxReal, _minimumY) + 0.5 * _sizeMin, _minimumY);
			double value = maxReal;
			double halfValue = halfStep;
			if (!m_isDecibels)
			{
				value = Axes.AbsReal(value);
				halfValue = Axes.AbsReal(halfValue);
			}
			double delta = Math.Abs(value - halfValue);

			// When the span crosses 1.0, the result is pinned to 1.0. The precision-based rounding
			// only feeds the debug text.
			if (halfStep < 1.0 && 1.0 < maxReal || maxReal < 1.0 && 1.0 < currentReal)
			{
				maxReal = 1.0;
				result = 1.0;
				double rounded = 1.0;
				if (!m_isDecibels)
				{
					value = Axes.AbsReal(maxReal);
					double log = Math.Log10(delta);
					rounded = Math.Round(value, (int)Math.Floor(Math.Abs(log)) + 1);
					if (_precisionY >= 10.0)
					{
						if (log < 0.0)
						{
							rounded = Math.Round(_precisionY, (int)Math.Floor(Math.Abs(log)) + 1);
						}
						else
						{
							rounded = Math.Round(_precisionY);
						}
					}
					else
					{
						rounded = Math.Round(_precisionY, (int)Math.Floor(Math.Abs(log)) + 1);
					}
				}
				debug = debug + rounded.ToString();
			}
			else
			{
				double log = Math.Log10(value);
				// For example, value 237 gives step 50 and result 200. If delta is 40, the
				// remainder ratio 37/40 exceeds 0.4, so step becomes 20 and the result becomes
				// 220.
				if (log > 1.0)
				{
					double step = Math.Pow(10.0, Math.Floor(log - 1.0)) * 5.0;
					result = Math.Floor(value / step) * step;
					if ((value - result) / delta > 0.4)
					{
						log = Math.Log10(delta);
						step = Math.Pow(10.0, Math.Floor(log)) * 2.0;
						result = Math.Floor(value / step) * step;
					}
				}
				else if (!double.IsNaN(maxReal))
				{
					// For example, value 3.456 with delta 0.3 rounds to one decimal and gives 3.5.
					log = Math.Log10(delta);
					result = Math.Round(value, (int)Math.Floor(Math.Abs(log)) + 1);
				}
				if (!m_isDecibels)
				{
					result = Axes.NormReal(result);
				}
			}

			// A NaN result becomes 0, for example when maxReal is NaN.
			if (double.IsNaN(result))
			{
				return 0.0;
			}
			return result;
		}
	}
}
