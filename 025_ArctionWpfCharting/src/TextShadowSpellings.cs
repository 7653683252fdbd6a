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

    }
}
