using System;

namespace Arction.Wpf.BindableCharting.Views.View3D
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a volume model of a 3D view,
    /// held in a VolumeModelCollection.
    /// </summary>
    [Serializable]
    public class VolumeModel : ChartNode
    {
        public VolumeModel()
        {
        }
    }
}
