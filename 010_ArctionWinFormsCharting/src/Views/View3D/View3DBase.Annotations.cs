// Written for this build from its callers (View3DBase's mouse wheel, graph hit and mouse item code in the decompiled
// file): the chart the view shows in (null before the view is given to a chart), and the first mouse item of a mouse
// pass that claimed the mouse.
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3DBase
    {
        /// <summary>The mouse item that is processed directly (the first to claim the mouse).</summary>
        internal sealed class ProcessingDirectlyItem
        {
            internal MouseItemBase Item;
        }

        [System.NonSerialized]
        internal ProcessingDirectlyItem m_chartProcessingDirectlyItem = new ProcessingDirectlyItem();

        /// <summary>The chart the view is shown in.</summary>
        internal LightningChartUltimate m_chartObjectView
        {
            get { return O; }
        }
    }
}
