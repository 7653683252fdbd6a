// Written from its callers (DataCursor3D): what the 3D data cursor shows, its draw data, its label values and result
// location, its property-change helper and the fader effect's parameter names.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.DataCursor
{
    using PointFloat = Arction.RenderingDefinitions.PointFloat;

    public partial class DataCursor3D
    {
        /// <summary>
        /// Before the cursor is drawn outside the container: the effect it loads is given the frame's light counts
        /// (no colour look-up width, directional and spot lights), as the frame loads its surface effect.
        /// </summary>
        internal void PrepareLists(int nGridColorLookUpPixelWidth, int nDirectionalLights, int nSpotLights)
        {
            SetEffectParameters(nGridColorLookUpPixelWidth, nDirectionalLights, nSpotLights);
        }

        #region What the cursor shows

        /// <summary>The haircross lines from the point to the walls are drawn.</summary>
        internal bool m_bShowHaircross = true;

        /// <summary>The cursor snaps to the series' data points.</summary>
        internal bool m_bTrackSeries = true;

        /// <summary>How far (pixels) a data point may be from the mouse to be tracked.</summary>
        internal double m_dPixelToleranceForTracking = 10;

        #endregion

        #region Draw data

        [NonSerialized]
        internal DrawData m_lineDrawData;

        [NonSerialized]
        internal DrawData m_trackingPointDrawData;

        /// <summary>The label values per object and label (object name, label name).</summary>
        [NonSerialized]
        internal Dictionary<string, List<string>> m_labelValues = new Dictionary<string, List<string>>();

        /// <summary>Screen location (pixels) of the latest result.</summary>
        [NonSerialized]
        internal PointFloat m_resultLocation = PointFloat.NaN;

        /// <summary>The font the value labels are measured with (the results table's data row font).</summary>
        internal System.Drawing.Font m_symbolStyle
        {
            get
            {
                WpfFont font = m_results != null ? m_results.m_dataRowFont : null;
                if (font != null && font.m_fontWinforms == null)
                    font.RecreateWinformsFont();
                return font != null && font.m_fontWinforms != null ? font.m_fontWinforms : System.Drawing.SystemFonts.DefaultFont;
            }
        }

        #endregion

        #region Fader effect parameter names

        internal const string kQFaderEffectTechnique = "QFader";
        internal const string kQFaderEffectParamCitizenView = "CitizenView";
        internal const string kQFaderEffectParamCameraPos = "CameraPos";
        internal const string kQFaderEffectParam1stPersonPositionX = "FirstPersonPositionX";
        internal const string kQFaderEffectParam1stPersonPositionY = "FirstPersonPositionY";
        internal const string kQFaderEffectParamColorRGBASafe = "ColorRGBASafe";
        internal const string kQFaderEffectParamWorldBoundsOriginX = "WorldBoundsOriginX";
        internal const string kQFaderEffectParamWorldBoundsOriginY = "WorldBoundsOriginY";
        internal const string kQFaderEffectParamWorldBoundsOriginZ = "WorldBoundsOriginZ";
        internal const string kQFaderEffectParamColorRGBASafeHasAlphaChannel = "ColorRGBASafeHasAlphaChannel";
        internal const string kQFaderEffectParamColorRGBAValueRange = "ColorRGBAValueRange";
        internal const string kQFaderEffectParamColorRGBASafeRemap = "ColorRGBASafeRemap";

        #endregion

        /// <summary>Stores the value; true when it differed from the field's.</summary>
        internal static bool SetVariable<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            return true;
        }

        /// <summary>Keeps the values of one label (X, Y or Z value) of the object the cursor found.</summary>
        internal void SetLabelValue(ChartNode node, string objectName, string labelName, List<string> values)
        {
            string key = (objectName ?? "") + "." + labelName;
            m_labelValues[key] = values != null ? new List<string>(values) : new List<string>();
        }

        /// <summary>Keeps where (pixels) the result was found.</summary>
        internal void SetDataResultParameters(IRenderingEngine engine, PointFloat location)
        {
            m_resultLocation = location;
        }
    }

    /// <summary>The 3D data cursor's draw data: the value label indicators, the labels and the data point found.</summary>
    internal class DataCursorDrawData3D
    {
        internal PointFloat3D[] m_labelIndicatorPointsX;
        internal PointFloat3D[] m_labelIndicatorPointsY;
        internal PointFloat3D[] m_labelIndicatorPointsZ;
        internal DrawData m_triangleStripDrawDataVX;
        internal DrawData m_triangleStripDrawDataVY;
        internal DrawData m_triangleStripDrawDataVZ;

        /// <summary>The object (series, polygon or mesh model) whose data point was found.</summary>
        internal ChartNode m_series;

        /// <summary>The data point found (axis values).</summary>
        internal PointDouble3D m_nearestDataPoint = PointDouble3D.NaN;

        internal string m_strLabelX = "";
        internal string m_strLabelY = "";
        internal string m_strLabelZ = "";
        internal RectangleRD m_xValueTextSize;
        internal RectangleRD m_yValueTextSize;
        internal RectangleRD m_zValueTextSize;

        /// <summary>Releases the indicators' draw data.</summary>
        internal void FreeDrawData()
        {
            DisposeAndNull(ref m_triangleStripDrawDataVX);
            DisposeAndNull(ref m_triangleStripDrawDataVY);
            DisposeAndNull(ref m_triangleStripDrawDataVZ);
        }

        private static void DisposeAndNull(ref DrawData drawData)
        {
            if (drawData != null)
                drawData.DisposeDrawData();
            drawData = null;
        }
    }

    /// <summary>A 3D series hit by the mouse ray, with the distance along the ray.</summary>
    internal class DataPointHit3D
    {
        internal Arction.Wpf.Charting.Series3D.SeriesBase3D Series;
        internal float Distance;

        internal DataPointHit3D(Arction.Wpf.Charting.Series3D.SeriesBase3D series, float distance)
        {
            Series = series;
            Distance = distance;
        }
    }
}
