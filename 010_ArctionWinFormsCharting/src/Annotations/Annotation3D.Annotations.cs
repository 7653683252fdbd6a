// Written for this build from its callers (the 3D view): the annotation's axes, finding them in the view, the
// release of its draw data, its view and the check after deserialization.
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Annotations
{
    public partial class Annotation3D
    {
        /// <summary>Which draw data FreeDrawData releases (all of it).</summary>
        internal enum FreeTypes
        {
            All,
        }

        internal AxisX3D XAxis
        {
            get { return m_xAxis; }
        }

        internal AxisY3D YAxis
        {
            get { return m_yAxis; }
        }

        internal AxisZ3D ZAxis
        {
            get { return m_zAxis; }
        }

        /// <summary>Takes the view's axes of the annotation's bindings.</summary>
        internal void FindAxis(View3D view)
        {
            if (m_owner != view)
                SetView3D(view);
            else
                UpdateAxesFromOwner();
        }

        /// <summary>The annotation belongs to the view and takes its axes.</summary>
        internal void SetView3D(View3D view)
        {
            IT = view;
            UpdateAxesFromOwner();
        }

        /// <summary>Releases the render data and the crosshair's lines; they are made again when next drawn.</summary>
        internal void FreeDrawData(FreeTypes types)
        {
            QEC(default(A.RB));
        }

        /// <summary>After deserialization the annotation takes the view and its axes; true when there is no view.</summary>
        internal bool OnDeserialize(View3D view)
        {
            if (view == null)
                return true;
            SetView3D(view);
            return false;
        }
    }
}
