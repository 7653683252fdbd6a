using System.Threading.Tasks;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Services
{
    /// <summary>
    /// Sends messages for the user to the shell.
    /// </summary>
    public interface IMessageService
    {
        void SendMessage(string message);
    }

    /// <summary>
    /// Shows the application's dialogs and returns what the user chose.
    /// </summary>
    public interface IDialogService
    {
        Task<bool> ShowDialog(string message);

        Task<bool> ShowExitDialog();

        Task<bool> ShowExceptionDialog(string errorMessage);

        Task<bool> ShowBusinessExceptionDialog(string warningMessage);

        Task<bool> ShowWarningDialog(string warningMessage, string dialogIdentifier);

        Task<bool> ShowDialog(string message, string confirmationButtonText, string cancelationButtonText, bool isCancelButtonVisible);

        Task<string> ShowInputValueDialog(string message, string defaultValue, string confirmationButtonText, string cancelationButtonText);
    }

    /// <summary>
    /// Product information of the running application.
    /// </summary>
    public interface ISystemInfoService
    {
        string GetProductVersion();

        string GetProductCopyright();

        string GetProductName();

        string GetProductDescription();

        string GetProductCompany();
    }
}
