// Written from its callers (the main control's axis drawing and mouse handling in 011 and 025): the part of the
// axis under the mouse and the part being dragged under the names that code uses, the scaling continuation, the
// label and axis colours and font as the engine's types.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisXYBase
    {
        /// <summary>Part of the axis under the mouse (FM).</summary>
        internal enum AxisPart
        {
            None = 0,
            Axis = 1,
            MinimumNib = 2,
            MaximumNib = 3,
        }

        /// <summary>Part of the axis being dragged (PE).</summary>
        internal enum DragTarget
        {
            None = 0,
            Axis = 1,
            MinimumNib = 2,
            MaximumNib = 3,
        }

        // The same parts under the drawing code's letters (025: ab mouse over, t dragged; 011: ipsrr, ipsrp), in
        // the order none, axis line, minimum nib, maximum nib.
        internal enum ab
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
        }

        internal enum t
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
        }

        internal enum ipsrr
        {
            fhldk = 0,
            fhldl = 1,
            fhldm = 2,
            fhldn = 3,
        }

        internal enum ipsrp
        {
            mkfhg = 0,
            mkfhf = 1,
            mkfhh = 2,
            mkfhi = 3,
        }

        internal AxisPart m_mouseOverPart
        {
            get
            {
                if (FM == NB.B)
                    return AxisPart.Axis;
                if (FM == NB.C)
                    return AxisPart.MinimumNib;
                if (FM == NB.F)
                    return AxisPart.MaximumNib;
                return AxisPart.None;
            }
        }

        internal DragTarget m_draggedPart
        {
            get
            {
                if (PE == OB.B)
                    return DragTarget.Axis;
                if (PE == OB.C)
                    return DragTarget.MinimumNib;
                if (PE == OB.F)
                    return DragTarget.MaximumNib;
                return DragTarget.None;
            }
        }

        internal ab SH
        {
            get { return (ab)(int)m_mouseOverPart; }
        }

        internal t LJ
        {
            get { return (t)(int)m_draggedPart; }
        }

        internal ipsrr cjlwn
        {
            get { return (ipsrr)(int)m_mouseOverPart; }
        }

        internal ipsrp cjmaf
        {
            get { return (ipsrp)(int)m_draggedPart; }
        }

        /// <summary>Kind of the axis (the XY axes are value axes).</summary>
        internal enum type
        {
            Value = 0,
        }

        internal type m_AxisType
        {
            get { return type.Value; }
        }

        /// <summary>The continuation values under the name the mouse-up code uses.</summary>
        internal static class ScalingContinuation
        {
            internal const AxisScalingContinuation None = AxisScalingContinuation.None;
        }

        /// <summary>Direction of a scaling by the mouse.</summary>
        internal enum ScalingDirection
        {
            None = 0,
            Decrease = 1,
            Increase = 2,
        }

        /// <summary>Scaling that goes on while the mouse rests at the screen edge, and its direction.</summary>
        internal AxisScalingContinuation m_scalingContinuation = AxisScalingContinuation.None;
        internal ScalingDirection m_scalingDirection = ScalingDirection.None;

        /// <summary>
        /// One step of the scaling continuation: the end named by m_scalingContinuation moves by a hundredth of the
        /// range, as long as the range stays open.
        /// </summary>
        internal void ROC()
        {
            double step = (m_dMaximum - m_dMinimum) / 100.0;
            double minimum = m_dMinimum;
            double maximum = m_dMaximum;
            switch (m_scalingContinuation)
            {
                case AxisScalingContinuation.MinimumDecrease: minimum -= step; break;
                case AxisScalingContinuation.MinimumIncrease: minimum += step; break;
                case AxisScalingContinuation.MaximumDecrease: maximum -= step; break;
                case AxisScalingContinuation.MaximumIncrease: maximum += step; break;
                default: return;
            }
            if (maximum > minimum)
                SetRange(minimum, maximum);
        }

        /// <summary>Axis line colour, label colour and label font as the engine's types.</summary>
        internal ColorRD cjlxc
        {
            get { return m_axisColor; }
        }

        internal ColorRD cjlxd
        {
            get { return m_labelsFontColor; }
        }

        internal SharedFont cjlxr
        {
            get
            {
                if (m_labelsFont == null)
                    return null;
                if (m_labelsFont.m_fontWinforms == null)
                    m_labelsFont.CalculateWinformsFont();
                return m_labelsFont.m_fontWinforms;
            }
        }

        internal SharedFont m_labelFont
        {
            get { return cjlxr; }
        }

        internal ColorRD m_labelColor
        {
            get { return cjlxd; }
        }

        /// <summary>What the drawing keeps between frames (made by CreateDrawObjects).</summary>
        internal List<DrawData> RenderData;
        internal List<DrawData> RenderObjects;

        internal void CreateDrawObjects(ViewXY view)
        {
            // The axis is linked to the view it is drawn in (as 011's frame does for each axis).
            if (!ReferenceEquals(F, view))
                SetOwner(view);
            RenderData = new List<DrawData>();
            RenderObjects = new List<DrawData>();
        }

        /// <summary>The axis' mouse handling for a mouse move over the view.</summary>
        internal void ProcessMouseMove(System.Windows.Input.MouseEventArgs mouseArgs, MouseEventType eventType, object hitArea, bool skipCursorUpdate, bool ignoreSeries, bool option)
        {
            LOB(mouseArgs, eventType, default(global::A.HI), skipCursorUpdate, option);
        }

        /// <summary>Grid line colours of the ticks (the custom tick colour, else the grid's).</summary>
        internal int[] CreateTickArrayForRendering(Array points, int[] customColors, bool[] majorFlags, ViewXY view, float top, float height, GridOptions grid)
        {
            if (points == null)
                return null;
            int[] colors = new int[points.Length];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = customColors != null && i < customColors.Length ? customColors[i] : grid.m_color.ToArgb();
            return colors;
        }

        /// <summary>
        /// The visible custom ticks inside min..max: their values, and per tick the major flag, length and colour;
        /// maxLength gets the longest tick.
        /// </summary>
        internal double[] GetCustomTicksInRange(double min, double max, ref bool[] majorFlags, ref double[] lengths, ref int[] colors, ref double maxLength)
        {
            List<CustomAxisTick> ticks = new List<CustomAxisTick>();
            foreach (CustomAxisTick tick in ZC)
            {
                if (tick.m_bVisible && tick.m_dValue >= min && tick.m_dValue <= max)
                    ticks.Add(tick);
            }
            double[] values = new double[ticks.Count];
            majorFlags = new bool[ticks.Count];
            lengths = new double[ticks.Count];
            colors = new int[ticks.Count];
            maxLength = 0;
            for (int i = 0; i < ticks.Count; i++)
            {
                values[i] = ticks[i].m_dValue;
                majorFlags[i] = true;
                lengths[i] = ticks[i].m_iLength;
                colors[i] = ((ColorRD)ticks[i].m_color).ToArgb();
                if (lengths[i] > maxLength)
                    maxLength = lengths[i];
            }
            return values;
        }

        /// <summary>Label text of a value: the custom tick's text, else the value in the axis' formats.</summary>
        internal string qtdvb(double value)
        {
            string text = GetCustomTickLabel(value);
            return text ?? FormatAxisValue(value, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
        }
    }
}
