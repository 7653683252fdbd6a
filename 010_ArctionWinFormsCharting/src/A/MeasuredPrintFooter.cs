/*
 * Sets up a print footer whose text comes from the string table. Its size is measured against the
 * chart using a font created at the print info's regular font scale. The old label size and font
 * are disposed before the new ones are stored, and the text keeps the base class colour. Page
 * printing is forwarded unchanged to the base.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using System.Threading;
using Timer = System.Threading.Timer;
using Arction.Licensing;
using System.Security.Cryptography;
using Arction.RenderingDefinitions;

namespace A
{
	// Our own overrides
	internal class MeasuredPrintFooter : PrintFooterBase {
		public MeasuredPrintFooter(LightningChartUltimate chart) {
			// Configure our own footer.
			string strTime2 = StringTable.Get(58921);
			Font font = m_fontFooter.CreateFont(m_printInfo.FontScale);
			// The same font is used to measure the text and is then assigned to the label, so the
			// stored size matches how the text is drawn.
			PointInt sizeFooter = chart.MeasureText(strTime2, font);
			if (m_labelFooter.m_size != null) {
				m_labelFooter.m_size.Dispose();
			}
			if (m_labelFooter.m_textStyle.m_font != null) {
				m_labelFooter.m_textStyle.m_font.Dispose();
			}
			m_labelFooter.m_size = new SizeFloatXY(sizeFooter.X, sizeFooter.Y);
			m_labelFooter.m_strText = strTime2;
			m_labelFooter.m_textStyle.m_font = font;
		}

		protected override void PrintFxPage(bool bContinue) {
			base.PrintFxPage(bContinue);
		}


	}
}
