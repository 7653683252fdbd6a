// Written from its callers (the drawings of titles, labels and markers, in 011, 025 and 012, give the shadow of a text
// item many names): the shadow items of a text item (Process_TextShadow), and the shadow colours as the engine takes them.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class TextShadow
    {
        /// <summary>The owner node (012's name); setting it links the shadow to the node.</summary>
        internal IChartNode A
        {
            get { return Owner; }
            set { SetOwner(value as global::A.A); }
        }

        /// <summary>The shadow colour and the contrast colour as the engine takes them.</summary>
        internal ColorRD cjkkl
        {
            get { return m_color; }
        }

        internal ColorRD cjkmx
        {
            get { return m_contrastColor; }
            set { m_contrastColor = System.Drawing.Color.FromArgb(value.ToArgb()); }
        }

        internal BatchTextDrawItem[] ApplyPropertiesAndReturnArray(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] ApplyTextShadow(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CalcShadowTask(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CreateItemOffseted(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] CreateShadowFromDrawItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] FXD(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GenerateBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchTextDrawItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetBatchTextShadow(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowArray(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowTextDrawItem(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowTexts(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] GetShadowedBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] InitBatchItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] MakeShadowItems(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] Render(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }

        internal BatchTextDrawItem[] gwxpa(BatchTextDrawItem item)
        {
            return Process_TextShadow(item);
        }
    }
}
