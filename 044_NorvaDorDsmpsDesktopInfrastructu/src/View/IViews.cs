using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.View
{
    public interface IConfirmationDialogView
    {
        IConfirmationDialogViewModel DataContext { get; set; }
    }

    public interface IExceptionDialogView
    {
        IExceptionDialogViewModel DataContext { get; set; }
    }

    public interface IInputValueDialogView
    {
        IInputValueDialogViewModel DataContext { get; set; }
    }

    public interface IPCANPortView
    {
    }

    public interface ISerialPortView
    {
    }

    public interface ISerialConfigurationView
    {
    }
}
