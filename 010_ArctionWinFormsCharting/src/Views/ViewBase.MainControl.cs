// Written for this build from its callers: the item under the mouse of a view as the main control reads it
// (LightningChartUltimate.cs) and the making of the view's mouse item handle when it has none (.SeriesTitles.cs).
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
            // A new handle: no item holds the mouse.
            FS = new MouseItemHandle();
        }

        /// <summary>A change reported by a part of the view (its ChartNode.WEC): the view reacts (ItemPropertyChanged,
        /// OnChildPropertyChanged), then passes the report on to the chart.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            ItemPropertyChanged(sender, item, flags, name);
        }

        internal virtual void ItemPropertyChanged(object sourceObject, object item, uint propertyId, string propertyName)
        {
            OnChildPropertyChanged(sourceObject, item, propertyId, propertyName);
        }

        /// <summary>A change reported by a part taken from 004 (its series call their view's ChildPropertyChanged, as
        /// 004's view takes its children's reports): the view reacts in the same way.</summary>
        public override void ChildPropertyChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            OnChildPropertyChanged(sender, item, flags, name);
        }

        /// <summary>The wheel zoom of the view; a plain view has none (the XY view zooms in ZFC).</summary>
        internal virtual bool OnMouseWheel(System.Windows.Forms.MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            // Only the 3D views zoom their camera by the wheel here (View3DBase's override); the others zoom in ZFC.
            return false;
        }

        /// <summary>Forgets which items the mouse was over; the 3D views also stop their camera operation.</summary>
        internal virtual void ResetAlreadyMouseOverPropertyForItems()
        {
            // The next mouse move finds the item under the mouse again.
            m_ObjectUnderMouse = null;
        }

        /// <summary>Whether the mouse works the camera rather than a chart item (only the 3D views do).</summary>
        internal virtual bool IsNonModelInteractionInProgress()
        {
            // Only the 3D views work a camera with the mouse (View3DBase's override).
            return false;
        }
    }
}
