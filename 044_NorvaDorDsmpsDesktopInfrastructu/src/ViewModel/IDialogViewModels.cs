namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
    public interface IConfirmationDialogViewModel
    {
        string Message { get; set; }

        string ConfirmButtonText { get; set; }

        string CancelButtonText { get; set; }

        bool IsCancelButtonVisible { get; set; }
    }

    public interface IExceptionDialogViewModel
    {
        string Exception { get; set; }

        string ExceptionAdditional { get; set; }
    }

    public interface IInputValueDialogViewModel
    {
        string Message { get; set; }

        string Value { get; set; }

        string ConfirmButtonText { get; set; }

        string CancelButtonText { get; set; }
    }
}
