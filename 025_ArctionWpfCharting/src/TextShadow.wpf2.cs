// Written from its callers (the chart's drawing code, 011's and 025's): the shadow items of a text item under the
// names the code asks for them by (Process_TextShadow makes them), and the shadow's colours under the obfuscated names.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class TextShadow
    {
        /// <summary>The drop shadow's colour and the high contrast colour.</summary>
        internal ColorRD cjkkl { get { return m_color; } set { m_color = value; } }
        internal ColorRD cjkmx { get { return m_contrastColor; } set { m_contrastColor = value; } }
        internal ColorRD m_color2 { get { return m_contrastColor; } set { m_contrastColor = value; } }

        internal BatchTextDrawItem[] FXD(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] gwxpa(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] Render(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] MakeShadowItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowArray(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] ApplyTextShadow(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] InitBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchTextShadow(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowTexts(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CreateItemOffseted(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] ApplyPropertiesAndReturnArray(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchTextDrawItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CalcShadowTask(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GenerateBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowTextDrawItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowedBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CreateShadowFromDrawItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }
    }
}
