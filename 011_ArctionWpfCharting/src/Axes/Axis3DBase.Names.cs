// Written from its callers: the members of 012's 3D axis base that 025's 3D view, 012's walls, series and models
// and 011's data cursor call and the axis does not declare. The axis maps a value into the 3D box along its
// dimension and back; 025 calls the mapping EMC/DMC/XTB (value to box coordinate) and BMC/VTB (box coordinate to
// value), 012's models TransformValueToView and ConvertToRelative; these are one mapping under several names.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;

namespace Arction.Wpf.Charting.Axes
{
    public partial class Axis3DBase
    {
        /// <summary>The axis range or its data changed: its render data is built again.</summary>
        internal void XOB()
        {
            ClearRender();
        }

        /// <summary>Where a ray hit the axis (the view's picking).</summary>
        internal enum IntersectionPlane
        {
            None,
            /// <summary>The axis line and tick area.</summary>
            Axis,
            /// <summary>The scale nib at the minimum end.</summary>
            ScaleMinus,
            /// <summary>The scale nib at the maximum end.</summary>
            ScalePlus,
            /// <summary>The wall area of the axis.</summary>
            Wall
        }

        #region Chart and owner

        /// <summary>The chart that owns the axis.</summary>
        internal LightningChart Chart
        {
            get { return FindChart(this); }
        }

        /// <summary>The view that owns the axis.</summary>
        internal View3D Owner
        {
            get { return owner as View3D; }
        }

        internal void NotifyChange(uint flags)
        {
            ChildPropertyChanged(this, this, flags, "");
        }

        /// <summary>The axis' cached drawing is dropped.</summary>
        internal override void GEC()
        {
            ClearRender();
            m_bCalcTicks = true;
        }

        #endregion

        #region Mouse state

        [NonSerialized] internal int m_iMouseDownX;
        [NonSerialized] internal int m_iMouseDownY;
        [NonSerialized] internal bool m_bMouseRelatedStateChanged;

        internal ObjectMouseState m_oObjectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState m_oObjectMouseStateLast
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        /// <summary>The box the axis is picked by (its line and tick area).</summary>
        internal BoundingBox BoundingBox
        {
            get { return bbPick; }
        }

        /// <summary>A mouse event the view found on the axis (025's name).</summary>
        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, A.CC mode)
        {
            return RefreshMouseValues(eventArgs, eventType, ray, MouseInteractionArea.View3D);
        }

        /// <summary>Tests the ray against the axis; the plane says which part was hit.</summary>
        internal bool RFC(int x, int y, Ray ray, out float distance, out IntersectionPlane plane)
        {
            AxisMouseDown3DObject mouseObject;
            if (DetectMouse3DInteraction(x, y, ray, out distance, out mouseObject))
            {
                plane = mouseObject == AxisMouseDown3DObject.AxisScaleMinus ? IntersectionPlane.ScaleMinus
                    : mouseObject == AxisMouseDown3DObject.AxisScalePlus ? IntersectionPlane.ScalePlus
                    : IntersectionPlane.Axis;
                return true;
            }
            plane = IntersectionPlane.None;
            return false;
        }

        /// <summary>Tests the ray against the axis' wall area.</summary>
        internal bool LMC(Ray ray, out float distance)
        {
            return DetectMouse3DInteractionWall(ray, out distance);
        }

        /// <summary>The box coordinate along the axis where the ray hits the axis' wall area (NaN: no hit).</summary>
        internal float NMC(Ray ray)
        {
            return GetWallCoordinateAtRay(ray);
        }

        /// <summary>The range was scrolled by the mouse.</summary>
        internal void OnRangeScrolled(double previousMinimum, double previousMaximum)
        {
            NotifyChange(0u);
        }

        internal void CallScrollChangedFunction(double previousMinimum, double previousMaximum)
        {
            OnRangeScrolled(previousMinimum, previousMaximum);
        }

        #endregion

        #region Value and box coordinate mapping

        /// <summary>The logarithmic range (exponents of the log base); set while the mouse scrolls the range.</summary>
        [NonSerialized] private double? m_dLogMinimumSet;
        [NonSerialized] private double? m_dLogMaximumSet;

        internal double m_dLogMinimum
        {
            get { return m_dLogMinimumSet ?? ToLogExponent(m_dMinimum); }
            set { m_dLogMinimumSet = value == ToLogExponent(m_dMinimum) ? null : value; }
        }

        internal double m_dLogMaximum
        {
            get { return m_dLogMaximumSet ?? ToLogExponent(m_dMaximum); }
            set { m_dLogMaximumSet = value == ToLogExponent(m_dMaximum) ? null : value; }
        }

        /// <summary>The exponent of the log base that gives the value (values at or below zero are clamped).</summary>
        internal double ToLogExponent(double value)
        {
            if (value <= 0)
            {
                value = m_dZeroLogClamp;
            }
            return Math.Log(value) / Math.Log(m_dLogBase);
        }

        /// <summary>Box coordinate (centred on 0, spanning the dimension) of an axis value.</summary>
        internal float EMC(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        internal float DMC(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        internal float deugy(double value, double dimension)
        {
            return CalcPixelPositionFromAxisValue(value, (float)dimension);
        }

        internal float XTB(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        internal float TransformValueToView(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        internal float ConvertToRelative(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        internal float GetNearestAxisPosition(double value, float dimension)
        {
            return CalcPixelPositionFromAxisValue(value, dimension);
        }

        /// <summary>Axis value at a box coordinate.</summary>
        internal double BMC(double coordinate, double dimension)
        {
            return ScreenPositionFromCoordinates(coordinate, dimension);
        }

        internal double VTB(double coordinate, double dimension)
        {
            return ScreenPositionFromCoordinates(coordinate, dimension);
        }

        internal double Get3DPositionToXYZ(double coordinate, double dimension)
        {
            return ScreenPositionFromCoordinates(coordinate, dimension);
        }

        #endregion

        #region Ticks and grid

        /// <summary>Major tick values set by the user (null: computed from the range).</summary>
        internal double[] m_dAxisTickMarks;

        /// <summary>The major tick values (the walls' main grid lines).</summary>
        internal double[] VC
        {
            get { return GetMajorTicks(); }
        }

        /// <summary>The minor tick values between the major ones (the walls' secondary grid lines).</summary>
        internal double[] UD
        {
            get { return GetMinorTicks(); }
        }

        /// <summary>m_iMinorDivCount divisions between each two major ticks (the major ticks themselves left out).</summary>
        internal double[] GetMinorTicks()
        {
            double[] majors = GetMajorTicks();
            List<double> minors = new List<double>();
            if (majors == null || m_iMinorDivCount < 2)
            {
                return minors.ToArray();
            }
            for (int i = 0; i + 1 < majors.Length; i++)
            {
                for (int j = 1; j < m_iMinorDivCount; j++)
                {
                    if (m_scaleType == ScaleType.Logarithmic)
                    {
                        double low = ToLogExponent(majors[i]);
                        double high = ToLogExponent(majors[i + 1]);
                        minors.Add(Math.Pow(m_dLogBase, low + (high - low) * j / m_iMinorDivCount));
                    }
                    else
                    {
                        minors.Add(majors[i] + (majors[i + 1] - majors[i]) * j / m_iMinorDivCount);
                    }
                }
            }
            return minors.ToArray();
        }

        internal double[] m_majorGridValues
        {
            get { return GetMajorTicks(); }
        }

        /// <summary>Whether the walls' grid strips follow the axis' ticks, and the strip step when they do not.</summary>
        internal bool m_bGridStripsAligned = true;
        internal double m_dGridStripStep;

        /// <summary>Major division values of a logarithmic axis: the powers of the log base within the range.</summary>
        internal double[] GetMajorDivLocations()
        {
            List<double> values = new List<double>();
            double low = Math.Ceiling(ToLogExponent(Math.Min(m_dMinimum, m_dMaximum)) - 1e-9);
            double high = Math.Floor(ToLogExponent(Math.Max(m_dMinimum, m_dMaximum)) + 1e-9);
            for (double exponent = low; exponent <= high && values.Count < 1000; exponent++)
            {
                values.Add(Math.Pow(m_dLogBase, exponent));
            }
            return values.ToArray();
        }

        /// <summary>
        /// Division values between minimum and maximum at the interval (a logarithmic axis uses its powers of the
        /// log base); the label is set when no division fits.
        /// </summary>
        internal double[] GetDivLocationsInLogAxis(double interval, double minimum, double maximum, out string label)
        {
            label = null;
            if (m_scaleType == ScaleType.Logarithmic)
            {
                return GetMajorDivLocations();
            }
            double low = Math.Min(minimum, maximum);
            double high = Math.Max(minimum, maximum);
            List<double> values = new List<double>();
            if (interval > 0 && !double.IsInfinity(interval) && !double.IsNaN(interval))
            {
                double first = Math.Ceiling(low / interval) * interval;
                for (double value = first; value <= high + interval * 1e-9 && values.Count < 10000; value += interval)
                {
                    values.Add(value);
                }
            }
            if (values.Count == 0)
            {
                label = "No divisions";
            }
            return values.ToArray();
        }

        #endregion

        #region Value formatting

        /// <summary>The format the data cursor shows the axis' values with.</summary>
        internal string m_strValueFormat = "0.00";

        /// <summary>
        /// Picks the number format of a value by the magnitude of the given range: enough decimals to tell values one
        /// hundredth of the range apart.
        /// </summary>
        internal void CalculateAutoFormat(double value, ref string format, ref double magnitude, double range)
        {
            magnitude = range > 0 ? Math.Pow(10, Math.Floor(Math.Log10(range))) : 1;
            int decimals = Math.Max(0, Math.Min(15, 2 - (int)Math.Floor(Math.Log10(magnitude))));
            format = decimals == 0 ? "0" : "0." + new string('0', decimals);
            m_strValueFormat = format;
        }

        #endregion
    }

    /// <summary>
    /// Vertex buffers of the 3D axis' own Direct3D 9 drawing in 012 (outline, grid and tick lines; picking meshes).
    /// Written from their callers: the axis only keeps and drops them; the chart draws the axes through its engine.
    /// </summary>
    internal class LineVertexBuffer
    {
    }

    internal class MeshVertexBuffer
    {
    }

    /// <summary>Text geometry helpers of the 3D axes.</summary>
    internal static class GraphicsTools
    {
        /// <summary>
        /// Length a text rectangle, rotated by the angle (degrees), covers along the axis direction (screen pixels).
        /// </summary>
        internal static float RotatedTextSize(System.Drawing.Rectangle rect, double angleDegrees, Vector2 direction)
        {
            return Tools3D.ProjectedRectangleExtent(new Arction.RenderingDefinitions.RectangleRD(rect.X, rect.Y, rect.Width, rect.Height), angleDegrees, direction);
        }
    }

    /// <summary>Keys of the 3D axis' localized texts.</summary>
    internal enum StringKeys
    {
        MessageAxisX
    }
}

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// The 3D axis' localized texts (012 reads them from Arction.Wpf.Charting.Resources.Localization; that namespace
    /// would hide the chart's Properties.Resources for its callers, so the 3D axis calls this accessor). The text
    /// table is not part of the source: every text is null.
    /// </summary>
    internal static class Localization
    {
        internal static string GetString(StringKeys key)
        {
            // The localized text table is not part of the source.
            return null;
        }
    }
}
