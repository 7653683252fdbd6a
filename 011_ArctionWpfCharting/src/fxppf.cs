/*
 * Three printable messages built on LightningChartPrintableMessageBase. Two look up an embedded
 * PNG by a substring of its manifest name and load it as a bitmap fill owned by the chart. The
 * third only colours its text red.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.Windows.Resources;
using Arction.Wpf.Charting.SeriesXY;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Arction.Wpf.Charting.Axes;
using System.Reflection;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting
{
    internal class LightningChartPrintableLogo : LightningChartPrintableMessageBase
    {
        /// <summary>
        /// Full manifest name of the found resource.
        /// </summary>
        string logopath;
        public LightningChartPrintableLogo(LightningChart chart)
        {
            Assembly assemblyRd = Assembly.GetExecutingAssembly();
            // The first name containing the substring wins; the loop stops there.
            foreach (string resourceName in assemblyRd.GetManifestResourceNames())
            {
                if (resourceName.Contains("devlogonew2_blackandwhite.png"))
                {
                    this.logopath = resourceName;
                    break;
                }
            }
            // If no name matches, logopath stays null and GetManifestResourceStream throws.
            using (Stream bitmapStream = assemblyRd.GetManifestResourceStream(logopath))
            {
                m_message.m_fill.Bitmap.Image = System.Windows.Media.Imaging.BitmapFrame.Create(bitmapStream);
            }

            // The fill is tied to the chart and switched to bitmap style so the loaded image is
            // shown.
            m_message.m_fill.m_bitmapFill.SetOwner(chart);
            m_message.m_fill.Style = RectFillStyle.Bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    internal class LightningChartPrintableHyperlink : LightningChartPrintableMessageBase
    {
        string logopath;
        public LightningChartPrintableHyperlink(LightningChart chart)
        {
            Assembly assemblyRd = Assembly.GetExecutingAssembly();
            // No break, so the last matching name is used.
            foreach (string resourceName in assemblyRd.GetManifestResourceNames())
            {
                if (resourceName.Contains("hyperlinktext3.png"))
                {
                    this.logopath = resourceName;
                }
            }
            using (Stream bitmapStream = assemblyRd.GetManifestResourceStream(logopath))
            {
                m_message.m_fill.Bitmap.Image = System.Windows.Media.Imaging.BitmapFrame.Create(bitmapStream);
            }
            m_message.m_fill.m_bitmapFill.SetOwner(chart);
            m_message.m_fill.Style = RectFillStyle.Bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    internal class LightningChartPrintableNotice : LightningChartPrintableMessageBase
    {
        public LightningChartPrintableNotice()
        {
            // Only the text colour is set; the message and fill come from the base class.
            m_message.m_textStyle.m_color = System.Drawing.Color.Red;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
