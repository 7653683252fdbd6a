using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Model
{
    /// <summary>
    /// A value read from received messages, scaled by Ratio and shifted by Offset.
    /// </summary>
    public abstract class MessageInputElementBase : BindableBase
    {
        private double _ratio;
        private double _offset;

        public double Ratio
        {
            get { return _ratio; }
            set { SetProperty(ref _ratio, value); }
        }

        public double Offset
        {
            get { return _offset; }
            set { SetProperty(ref _offset, value); }
        }
    }

    /// <summary>
    /// A value written into sent messages, scaled by Ratio.
    /// </summary>
    public abstract class MessageOutputElementBase : BindableBase
    {
        private double _ratio;

        public double Ratio
        {
            get { return _ratio; }
            set { SetProperty(ref _ratio, value); }
        }
    }
}
