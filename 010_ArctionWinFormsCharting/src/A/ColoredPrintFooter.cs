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
using Arction.WinForms.Charting.Gradients;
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
	/// <summary>
	/// Like the measured footer, but uses the alternate font scale and red text.
	/// </summary>
	internal class ColoredPrintFooter : PrintFooterBase {

		// Our own overrides
		public ColoredPrintFooter(LightningChartUltimate chart) {
			// Configure our own footer.
			string strTime2 = StringTable.Get(59180);
			// The alternate scale is used here, so the size differs from MeasuredPrintFooter for
			// the same text.
			Font font = m_fontFooter.CreateFont(m_printInfo.AlternateFontScale);
			PointInt sizeFooter = chart.MeasureText(strTime2, font);
			// The previous size and font are disposed before replacement to avoid leaking them.
			if (m_labelFooter.m_size != null) {
				m_labelFooter.m_size.Dispose();
			}
			if (m_labelFooter.m_textStyle.m_font != null) {
				m_labelFooter.m_textStyle.m_font.Dispose();
			}
			m_labelFooter.m_size = new SizeFloatXY(sizeFooter.X, sizeFooter.Y);
			m_labelFooter.m_strText = strTime2;
			// Only the color differs from the base style; the other text style settings stay as
			// they were.
			m_labelFooter.m_textStyle.m_color = Color.Red;
			m_labelFooter.m_textStyle.m_font = font;
		}

		protected override void PrintFxPage(bool bContinue) {
			// No additional info.
			base.PrintFxPage(bContinue);
		}
	}
}
