// Written from its callers (View3D lists, picks and disposes volume models; the chart's 3D frame prepares and draws
// their volume data through the rendering engine).
using System;
using System.ComponentModel;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Volume model of a 3D view: a stack of colour slices drawn as a volume.
    /// </summary>
    [Serializable]
    [Description("Volume model.")]
    public class VolumeModel : MouseItemBase
    {
        public VolumeModel()
        {
        }

        public VolumeModel(IChartNode owner)
            : base(owner)
        {
        }
    }
}
