/*
 * Declares a typed VolumeModel collection whose behavior all comes from ChildObjectCollection.
 */
using Arction.Wpf.SemibindableCharting.Object.View3D;

namespace Arction.Wpf.SemibindableCharting.Views.View3D
{
    public class VolumeModelCollection : ChildObjectCollection<VolumeModel>
    {
        public VolumeModelCollection() { }
    }
}
