// Written for this build from its callers: the draw data list under the name the main control's series drawing
// (LightningChartUltimate.34.cs) reads it by, and the storing of the draw data the engine combined of the list.
using Arction.RenderingEngine;

namespace A
{
    internal partial class HE
    {
        internal System.Collections.Generic.List<DrawData> listDrawData
        {
            get { return L; }
        }

        /// <summary>The engine combined the list (releasing its items) into one: the list keeps that one.</summary>
        internal void StoreCombinedDrawData(object combined)
        {
            L.Clear();
            H(combined);
        }
    }
}
