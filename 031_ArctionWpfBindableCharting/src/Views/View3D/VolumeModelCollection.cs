/*
 * Names a collection type for VolumeModel items, adding nothing beyond its ChildObjectCollection
 * base.
 */
using System.Windows;

namespace Arction.Wpf.BindableCharting.Views.View3D
{
    public class VolumeModelCollection : ChildObjectCollection<VolumeModel>
    {
        public VolumeModelCollection()
            : base()
        {

        }
    }
}
