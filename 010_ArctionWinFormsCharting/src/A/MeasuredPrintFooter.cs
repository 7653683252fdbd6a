using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Constant;
using Arction.WinForms.Charting.Visuals;
using Arction.WinForms.Charting.MapControlAreas;
using Arction.WinForms.Charting.Views.ViewMap;
using Arction.WinForms.Charting.Fonts;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Paging;
using Arction.WinForms.Charting.ScreenConversions;
using Arction.WinForms.Charting.Configs;
using Arction.WinForms.Charting.Borders;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views.ViewChart3D;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.LayoutManagement;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Viewport;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Primitives;
using Arction.WinForms.Charting.Legending;
using Arction.WinForms.Charting.Views.ViewPie;
using Arction.DirectX;
using Arction.WinForms.Charting.ChartEvent;
using Arction.WinForms.Charting.Timing;
using Arction.WinForms.Charting.Threading;
using Arction.WinForms.Charting.SampleData;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.SeriesXYZ;
using System.Threading;
using Timer = System.Threading.Timer;
using Arction.WinForms.Charting.SeriesXY.ScrollModes;
using Arction.WinForms.Charting.CursorTools;
using Arction.WinForms.Charting.Views.View3D.SeriesGrid3D;
using Arction.WinForms.Charting.Views.View3D.SeriesGrid3D.Config;
using Arction.WinForms.Charting.Axes3D;
using Arction.WinForms.Charting.Gradients;
using Arction.WinForms.Charting.ViewPolar;
using Arction.WinForms.Charting.ViewSmith;
using Arction.WinForms.Charting.Views.ViewPie3D.Config;
using Arction.WinForms.Charting.Views.ViewPie.Config;
using Arction.WinForms.Charting.Laps;
using Arction.WinForms.Charting.SeriesXY.ErrorBars;
using Arction.WinForms.Charting.LineSeriesFitting;
using Arction.WinForms.Charting.ViewPolar.PolarSeries;
using Arction.WinForms.Charting.SeriesXY.EditModes;
using Arction.WinForms.Charting.Views.ViewSmith.SmithSeries;
using Arction.WinForms.Charting.Tools;
using Arction.WinForms.Charting.ViewPolar.PolarMarkers;
using Arction.WinForms.Charting.Visuals.Markers;
using Arction.WinForms.Charting.Views.ViewSmith.SmithMarkers;
using Arction.WinForms.Charting.Views.View3D.ViewGrid3D;
using Arction.WinForms.Charting.Views.View3D.Axes3D;
using Arction.WinForms.Charting.Views.ViewRound.Gauge;
using Arction.WinForms.Charting.Tools.Statistics;
using Arction.WinForms.Charting.SeriesXY.LineAggregator;
using Arction.WinForms.Charting.Views.ViewPie.PieModifiers;
using Arction.WinForms.Charting.Views.ViewPie3D.Modifiers;
using Arction.WinForms.Charting.SampleData.RandomDataSource;
using Arction.WinForms.Charting.SeriesXY.CircularBuffers;
using Arction.WinForms.Charting.SeriesXY.DataReductionFilter;
using Arction.WinForms.Charting.SeriesXY.Palettes;
using Arction.WinForms.Charting.SeriesGrid;
using Arction.WinForms.Charting.Views.View3D.WaterFall;
using Arction.WinForms.Charting.Views.ViewChart3D.SeriesChart3D;
using Arction.WinForms.Charting.SeriesXY.LineAggregator.Drillable;
using Arction.WinForms.Charting.FormatStyles;
using Arction.WinForms.Charting.SampleData.LiveDataSource;
using Arction.WinForms.Charting.SeriesXY.PaletteModifier;
using Arction.WinForms.Charting.SeriesXY.LineSeriesLegend;
using Arction.WinForms.Charting.SeriesXY.Lookup;
using Arction.WinForms.Charting.SeriesXY.Statistics;
using Arction.WinForms.Charting.SeriesXY.Transformation;
using Arction.WinForms.Charting.Emphases;
using Arction.WinForms.Charting.InteractionControls;
using Arction.Licensing;
using System.Security.Cryptography;

namespace A
{
	// Our own overrides
	internal class MeasuredPrintFooter : PrintFooterBase {
		/// <summary>
		/// Sizes the footer label to the measured text of the chosen string in the scaled footer
		/// font.
		/// </summary>
		public MeasuredPrintFooter(LightningChartUltimate chart) {
			// Configure our own footer.
			string strTime2 = StringTable.Get(58921);
			Font font = m_fontFooter.CreateFont(m_printInfo.FontScale);
			PointInt sizeFooter = chart.MeasureText(strTime2, font);
			// The old size and font are disposed before they are replaced, so the label owns the
			// new objects.
			if (m_labelFooter.m_size != null) {
				m_labelFooter.m_size.Dispose();
			}
			if (m_labelFooter.m_textStyle.m_font != null) {
				m_labelFooter.m_textStyle.m_font.Dispose();
			}
			// The size comes from the measured pixel extent of the text at this font scale.
			m_labelFooter.m_size = new SizeFloatXY(sizeFooter.X, sizeFooter.Y);
			m_labelFooter.m_strText = strTime2;
			m_labelFooter.m_textStyle.m_font = font;
		}

		/// <summary>
		/// Adds nothing to the base page handling.
		/// </summary>
		protected override void PrintFxPage(bool bContinue) {
			base.PrintFxPage(bContinue);
		}


	}
}
