using System.Windows;
using Arction.Wpf.BindableCharting.Common;
using Arction.Wpf.BindableCharting.Utils;
using Arction.Wpf.LightningChartUltimate.Views3D;

namespace Arction.Wpf.BindableCharting.Views.View3D
{
    /// <summary>
    /// Concrete collection type so volume models can be declared and bound in XAML.
    /// </summary>
    public class VolumeModelCollection : ChildObjectCollection<VolumeModel>
    {
        public VolumeModelCollection()
            : base()
        {

        }
    }
}
