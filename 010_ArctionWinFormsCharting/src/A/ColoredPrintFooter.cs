/*
 * Sets up a print footer whose text comes from the string table. The text is measured against the
 * chart using a font built at the alternate font scale, and it is drawn in red. The constructor
 * replaces the label's size and font, disposing the old ones first. Page printing is left to the
 * base class.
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
	internal class ColoredPrintFooter : PrintFooterBase {

		// Our own overrides
		public ColoredPrintFooter(LightningChartUltimate chart) {
			// Configure our own footer.
			string strTime2 = StringTable.Get(59180);
			Font font = m_fontFooter.CreateFont(m_printInfo.AlternateFontScale);
			// The measured size becomes the label size, so the label box fits this exact text in
			// this exact font.
			PointInt sizeFooter = chart.MeasureText(strTime2, font);
			// The size and font already on the label are disposed before being overwritten, so
			// they are not left undisposed; both checks allow null.
			if (m_labelFooter.m_size != null) {
				m_labelFooter.m_size.Dispose();
			}
			if (m_labelFooter.m_textStyle.m_font != null) {
				m_labelFooter.m_textStyle.m_font.Dispose();
			}
			m_labelFooter.m_size = new SizeFloatXY(sizeFooter.X, sizeFooter.Y);
			m_labelFooter.m_strText = strTime2;
			m_labelFooter.m_textStyle.m_color = Color.Red;
			m_labelFooter.m_textStyle.m_font = font;
		}

		protected override void PrintFxPage(bool bContinue) {
			// No additional info.
			base.PrintFxPage(bContinue);
		}
	}
}
