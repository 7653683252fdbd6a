// Written for this build from its callers: the item under the mouse of a view as the main control reads it
// (LightningChartUltimate.cs) and the making of the view's mouse item handle when it has none (.26.cs).
namespace Arction.WinForms.Charting.Views
{
    public abstract partial class ViewBase
    {
        internal object m_activeMouseOverObject
        {
            get { return FS != null ? FS.Item : null; }
        }

        internal void VFC()
        {
            FS = new MouseItemHandle();
        }
    }
}
