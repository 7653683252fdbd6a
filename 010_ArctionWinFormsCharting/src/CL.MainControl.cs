// Written for this build from its callers: the fill brush of a GDI drawing item (J) under the name the main
// control's map region painting (LightningChartUltimate.ExportMapsTitleAndIntensity.cs) sets it by.
using System.Drawing;

namespace A
{
    internal partial class CL
    {
        internal Brush m_brushStyleHandle
        {
            get { return J; }
            set { J = value; }
        }
    }
}
