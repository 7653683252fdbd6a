// Written from its callers (the chart's drawing code, 011's and 025's): the shadow items of a text item under more names
// the code asks for them by (Process_TextShadow makes them), and the contrast colour under 011's name.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class TextShadow
    {
        internal ColorRD m_color2 { get { return m_contrastColor; } set { m_contrastColor = value; } }

        internal BatchTextDrawItem[] Render(BatchTextDrawItem item)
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

        internal BatchTextDrawItem[] BatchTextDrawItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CreateShadowDrawItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }
    }
}
