// Written from its callers (the 3D zoom options ask the view to draw again; the chart hands the active view its mouse,
// key and timer events under these names).
using System.Windows.Input;

namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>The view's drawing is out of date: the chart is drawn again.</summary>
        internal void XYD()
        {
            LightningChart chart = ChartNode.FindChart(this);
            if (chart != null)
                chart.InvalidateVisual();
        }
        /// <summary>The chart's mouse event for the active view: handled as the view's mouse events (true when an item
        /// of the view took it).</summary>
        internal bool OnMouse(MouseEventArgs eventArgs, MouseEventType eventType, LightningChart chart)
        {
            return HandleMouseEvents(eventArgs, eventType, chart);
        }

        /// <summary>A key went down or up. The views read the keys held from the chart (GetKeysPressed) when they
        /// handle the mouse, so nothing is kept here.</summary>
        internal virtual void OnkeyDown(Key key, ModifierKeys modifiers, ConditionModifier condition)
        {
            // A view has no key actions of its own; the 3D views move a 3D annotation with the keys (View3DBase).
        }

        /// <summary>The chart's timer: true when the view changed and is to be drawn again (a view with nothing
        /// animated never changes).</summary>
        internal virtual bool OnTimerTick(LightningChart chart)
        {
            // No item of a view animates by this timer (blinking highlights run on the chart's effect timer).
            return false;
        }

        internal virtual bool AppInnerTimerTick()
        {
            // A view keeps no timer of its own, so its inner tick changes nothing.
            return false;
        }
    }
}
