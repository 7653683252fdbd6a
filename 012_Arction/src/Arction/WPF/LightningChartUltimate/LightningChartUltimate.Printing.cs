/*
 * Printing, print preview, page and printer setup, text measurement and render device recreation
 * for the chart control. Page setup and printer selection dialogs keep their results on the
 * control in EAB and IAB, and later Print calls start from a copy of EAB. Print and PrintPreview
 * each create a helper, attach its handler to m_printPageRender only for the duration of the call,
 * and detach it afterwards. SetChart updates IZ and MAB under the CBB lock while ABB and ACB are
 * temporarily overridden and then restored.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using A;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Xaml;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Xml.Serialization;
using System.Security.Cryptography;

using System.Security;
using System.Security.Permissions;


namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    [DefaultProperty("ChartBackground")]
    [Description("Chart control.")]
    [Serializable]
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// If BBB equals WC.G, stops QAB, raises the view recreate and repaints. Any exception
        /// releases the render device via QG, clears m_rd and sets BBB to WC.I.
        /// </summary>
        private void m_timerRenderDeviceRecreater_Tick(object sender, EventArgs e)
        {
            try
            {
                if (BBB == WC.G)
                {
                    // QAB is stopped before the recreate call, so a throwing recreate leaves it
                    // stopped; the catch block does not restart it.
                    QAB.Stop();
                    fireViewRecreate();
                    this.InvalidateVisual();
                }
            }
            catch
            {
                // After a failure m_rd is null, so MeasureText returns (0, 0) until a render
                // device exists again.
                if (m_rd != null)
                {
                    m_rd.QG();
                    m_rd = null;
                }


                BBB = WC.I;
            }

        }


        #region "Actions"

        internal ModifierKeys getControlKeyStates()
        {
            return Keyboard.Modifiers;
        }

        /// <summary>
        /// Shows the print preview dialog.
        /// </summary>
        public void PrintPreview()
        {
            // The preview helper's SB handler is attached only while the modal dialog is open.
            // Removing a new delegate works because delegates with the same target and method
            // compare equal.
            UD f = new UD(this, null, null, false);
            m_printPageRender += new PrintPageRender(f.SB);
            f.ShowDialog();
            m_printPageRender -= new PrintPageRender(f.SB);
        }

        /// <summary>
        /// Print Preview dialog.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="footer"></param>
        /// <param name="autoCloseAfterPrint">Auto close dialog after preview.</param>
        public void PrintPreview(string header, string footer, bool autoCloseAfterPrint)
        {
            UD f = new UD(this, header, footer, autoCloseAfterPrint);
            m_printPageRender += new PrintPageRender(f.SB);
            f.ShowDialog();
            m_printPageRender -= new PrintPageRender(f.SB);
        }


        /// <summary>
        /// Prints the current layout with default settings.
        /// </summary>
        public void Print()
        {
            // Defaults are raster output, no fills, normal resolution, no header or footer, and
            // kept aspect ratio. Margins of -1 fail every nonnegative check, so the page settings'
            // own margins stay.
            Print(ImageType.Raster, false, false, false, null, null, true, new Thickness(-1));
        }

        /// <summary>
        /// Call WinForms PageSetupDialog to change page settings.
        /// </summary>
        /// <param name="reset">Reset printer setup to default setup.</param>
        /// <param name="print">Print after page setup.</param>
        public void PrintWithPageSetup(bool reset, bool print)
        {
            System.Windows.Forms.PageSetupDialog d = new System.Windows.Forms.PageSetupDialog();

            if (reset) d.Reset();

            PrintDocument doc = new PrintDocument();
            // A stored IAB is handed to the dialog as the same object, not a copy. Without one, a
            // clone of a new PrintDocument's default printer settings is used.
            d.PrinterSettings = (IAB != null) ?
                IAB : (PrinterSettings)doc.PrinterSettings.Clone();
            // Reset, or no saved page settings, starts the dialog from fresh PageSettings.
            if (reset || EAB == null)
            {
                d.PageSettings = new PageSettings();
            }
            else
            {
                d.PageSettings = (PageSettings)EAB.Clone();
            }

            d.AllowPrinter = true;
            d.EnableMetric = true;
            d.ShowNetwork = true;
            if (System.Windows.Forms.DialogResult.OK == d.ShowDialog())
            {
                // Only OK stores a clone back into EAB. Cancel leaves the previous settings
                // untouched.
                EAB = (PageSettings)d.PageSettings.Clone();
                if (print) this.Print();
            }
        }


        /// <summary>
        /// Print with printer selection.
        /// </summary>
        public void PrintWithPrinterSelection()
        {
            System.Windows.Forms.PrintDialog d = new System.Windows.Forms.PrintDialog();
            d.Document = new PrintDocument();
            // The reference to IAB is passed directly; on OK a clone of the dialog's settings
            // replaces it before printing.
            d.PrinterSettings = (IAB != null) ?
                IAB : new PrinterSettings();
            d.UseEXDialog = true;
            d.AllowCurrentPage = true;
            d.AllowPrintToFile = true;
            d.AllowSelection = true;
            d.AllowSomePages = true;
            d.ShowHelp = true;
            d.ShowNetwork = true;
            if (System.Windows.Forms.DialogResult.OK == d.ShowDialog())
            {
                IAB = (PrinterSettings)d.PrinterSettings.Clone();
                this.Print();
            }
        }

        /// <summary>
        /// Reset printing settings to default settings.
        /// </summary>
        public void ResetPageSettings()
        {
            // Only page settings are cleared; printer settings in IAB are kept.
            EAB = null;
        }

        /// <summary>
        /// Saves ABB and ACB, forces them to VC.A and 0 while the new chart state is applied and
        /// the change notification is raised, then restores both. All of this happens under the CBB
        /// lock.
        /// </summary>
        private void SetChart(CG A, string B)
        {
            lock (CBB)
            {
                VC O = ABB;

                int i = ACB;
                ABB = VC.A;
                ACB = 0;

                IZ = A;
                MAB = B;
                m_bTriggerGDIRender = true;
                ChildPropertyChanged(this, this, 0, "");

                ABB = O;
                ACB = i;
            }
        }

        /// <summary>
        /// Calculate text area size in pixels.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public PointInt MeasureText(string text, WPFFont font)
        {
            // No render device means nothing to measure with, so the size is (0, 0).
            if (m_rd == null)
                return new PointInt(0, 0);

            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            // Italic takes precedence: a bold italic font is measured as italic only.
            if (font.m_bItalic || font.m_fontStyle == FontStyles.Italic)
            {
                fontStyle = System.Drawing.FontStyle.Italic;
            }
            else
            {
                if (font.m_bBold)
                    fontStyle = System.Drawing.FontStyle.Bold;
            }


            // The size is converted from 96-per-inch units to points, e.g. size 16 gives 16 * 72 /
            // 96 = 12 pt.
            System.Drawing.Font f = new System.Drawing.Font(font.Family.ToString(),
                           (float)(font.Size * 72.0 / 96.0), fontStyle, System.Drawing.GraphicsUnit.Point);

            // Only the width and height of the rectangle returned by FJ are used.
            System.Drawing.Rectangle rect = m_rd.FJ(text, f);
            return new PointInt(rect.Width, rect.Height);
        }

        /// <summary>
        /// Is control use in visual studio designer.
        /// </summary>
        /// <returns></returns>
        internal bool isInDesignMode()
        {
            return DesignerProperties.GetIsInDesignMode(this);
        }

        /// <summary>
        /// Enables setting options while printing.
        /// In case of normal printing these operations
        /// cannot be changed between pages.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="backgroundFill"></param>
        /// <param name="graphFill"></param>
        /// <param name="doubleRasterResolution"></param>
        /// <param name="header"></param>
        /// <param name="footer"></param>
        /// <param name="keepAspectRatio"></param>
        /// <param name="margins"></param>
        public void Print(ImageType type, bool backgroundFill, bool graphFill, bool doubleRasterResolution,
            string header, string footer, bool keepAspectRatio, Thickness margins)
        {
            // Print works on a clone, so the margin changes below never alter the saved EAB.
            System.Drawing.Printing.PageSettings ps = null;
            if (EAB != null)
            {
                ps = (PageSettings)EAB.Clone();
            }
            else
            {
                ps = new System.Drawing.Printing.PageSettings();
            }

            MF m = new MF(null, null, this, ps, new PrintDocument(),
                header, footer);

            // The helper's TB handler stays attached to m_printPageRender only until RB returns.
            m_printPageRender += new PrintPageRender(m.TB);

            // Each margin is applied only when nonnegative and is truncated to an integer.
            // System.Drawing margins are in hundredths of an inch, so the values are taken in that
            // unit.
            if (0 <= margins.Bottom)
                ps.Margins.Bottom = (int)margins.Bottom;
            if (0 <= margins.Left)
                ps.Margins.Left = (int)margins.Left;
            if (0 <= margins.Right)
                ps.Margins.Right = (int)margins.Right;
            if (0 <= margins.Top)
                ps.Margins.Top = (int)margins.Top;

            m.RB(type, backgroundFill, graphFill, doubleRasterResolution,
            header, footer, keepAspectRatio, ps);

            m_printPageRender -= new PrintPageRender(m.TB);
        }


        #endregion


        /// <summary>
        /// Converts chart layout to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The result comes from DK.B with a fixed argument and does not depend on the chart's
            // current state.
            return DK.B(27898);
        }
    }
}
