// Written from its callers (012's Y axis label measuring, the label locator's title drawing): the chart's delegate that
// measures a text in a WinForms font, and the text batch of the chart's renderer.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal delegate System.Drawing.Rectangle YC(string text, System.Drawing.Font font);

        /// <summary>The chart's renderer as the label locator's Direct2D path names it.</summary>
        internal TextBatchRenderer D2DRenderer
        {
            get { return new TextBatchRenderer(m_rd); }
        }

        internal class TextBatchRenderer
        {
            private readonly IRenderingEngine m_engine;

            internal TextBatchRenderer(IRenderingEngine engine)
            {
                m_engine = engine;
            }

            /// <summary>Draws the texts as one batch (nothing without a renderer).</summary>
            internal void AddStringPreparations(List<BatchTextDrawItem> items)
            {
                if (m_engine != null && items != null)
                    m_engine.DrawRotatedStringBatch(items, false);
            }
        }
    }
}
