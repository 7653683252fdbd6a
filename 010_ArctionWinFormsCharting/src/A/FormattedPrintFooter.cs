/*
 * Sets a footer label whose text is one string-table entry used as a format pattern, with a second
 * entry filled in as its argument. Printing is passed unchanged to the base class.
 */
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

namespace A {
	internal class FormattedPrintFooter : PrintFooterBase {
		public FormattedPrintFooter() {
			m_labelFooter.m_strText = string.Format(StringTable.Get(59109), StringTable.Get(6674));
		}

		/// <summary>
		/// Forwards with the same flag, so page output is whatever the base class produces.
		/// </summary>
		protected override void PrintFxPage(bool bContinue) {
			// No additional info.
			base.PrintFxPage(bContinue);
		}
	}
}
