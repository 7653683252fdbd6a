/*
 * Shows modal dialogs through MaterialDesign's DialogHost. Each method resolves a dialog view from
 * the Unity container, fills the view's DataContext with text and button settings, then awaits
 * DialogHost.Show on a host chosen by identifier and casts the close value it returns. The
 * confirmation views yield a bool and the input view yields a string.
 */
using System.Threading.Tasks;
using MaterialDesignThemes.Wpf;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using Microsoft.Practices.Unity;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Services
{
    /// <inheritdoc/>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Views are resolved from this container on every call, so view lifetime follows however
        /// each view interface is registered.
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Initialize an instance of DialogService class.
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        public DialogService(IUnityContainer unityContainer)
        {
            _unityContainer = unityContainer;
        }

        /// <inheritdoc/>
        public async Task<bool> ShowDialog(string message)
        {
            // Delegates to the four-argument overload, which gives a single Ok button with no
            // cancel text on the RootDialog host.
            return await this.ShowDialog(message, "Ok", null, false);
        }

        /// <inheritdoc/>
        public async Task<bool> ShowExitDialog()
        {
            // The exit prompt uses its own ExitDialog host rather than RootDialog, so a loaded
            // DialogHost with that identifier is needed.
            var dialogView = _unityContainer.Resolve<IConfirmationDialogView>();
            dialogView.DataContext.Message = "Do you really want to exit app?";
            dialogView.DataContext.ConfirmButtonText = "Yes";
            dialogView.DataContext.CancelButtonText = "No";
            dialogView.DataContext.IsCancelButtonVisible = true;
            // DialogHost.Show completes when the host closes and hands back its close parameter as
            // object; the cast requires the view to close with a boolean.
            return (bool)await DialogHost.Show(dialogView, "ExitDialog");
        }

        /// <inheritdoc />
        public async Task<bool> ShowExceptionDialog(string errorMessage)
        {
            // Both exception dialogs share the ExceptionDialogHost identifier; this one pairs a
            // fixed heading with the caller's text as detail.
            var dialogView = _unityContainer.Resolve<IExceptionDialogView>();
            dialogView.DataContext.Exception = "Application error";
            dialogView.DataContext.ExceptionAdditional = errorMessage;

            return (bool)await DialogHost.Show(dialogView, "ExceptionDialogHost");
        }

        /// <inheritdoc />
        public async Task<bool> ShowBusinessExceptionDialog(string warningMessage)
        {
            var dialogView = _unityContainer.Resolve<IConfirmationDialogView>();
            dialogView.DataContext.Message = warningMessage;
            dialogView.DataContext.ConfirmButtonText = "Ok";
            // Clearing the cancel text and hiding its button leaves Ok as the only choice.
            dialogView.DataContext.CancelButtonText = null;
            dialogView.DataContext.IsCancelButtonVisible = false;

            return (bool)await DialogHost.Show(dialogView, "ExceptionDialogHost");
        }


        /// <inheritdoc />
        public async Task<bool> ShowWarningDialog(string warningMessage, string dialogIdentifier)
        {
            var dialogView = _unityContainer.Resolve<IConfirmationDialogView>();
            dialogView.DataContext.Message = warningMessage;
            dialogView.DataContext.ConfirmButtonText = "Ok";
            dialogView.DataContext.CancelButtonText = null;
            dialogView.DataContext.IsCancelButtonVisible = false;

            // This has the same single-button layout as the business exception dialog, but the
            // caller picks which host shows it.
            return (bool)await DialogHost.Show(dialogView, dialogIdentifier);
        }

        /// <inheritdoc/>
        public async Task<bool> ShowDialog(string message, string confirmationButtonText, string cancelationButtonText, bool isCancelButtonVisible)
        {
            var dialogView = _unityContainer.Resolve<IConfirmationDialogView>();

            dialogView.DataContext.Message = message;
            dialogView.DataContext.ConfirmButtonText = confirmationButtonText;
            dialogView.DataContext.CancelButtonText = cancelationButtonText;
            // All four fields are assigned on every call, so a view instance returned again by the
            // container cannot keep earlier button settings.
            dialogView.DataContext.IsCancelButtonVisible = isCancelButtonVisible;

            return (bool)await DialogHost.Show(dialogView, "RootDialog");
        }

        /// <inheritdoc/>
        public async Task<string> ShowInputValueDialog(string message, string defaultValue, string confirmationButtonText, string cancelationButtonText)
        {
            var dialogView = _unityContainer.Resolve<IInputValueDialogView>();

            dialogView.DataContext.Message = message;
            dialogView.DataContext.Value = defaultValue;
            dialogView.DataContext.ConfirmButtonText = confirmationButtonText;
            dialogView.DataContext.CancelButtonText = cancelationButtonText;

            // The close value is cast to string; a null close value yields null rather than an
            // exception.
            return (string)await DialogHost.Show(dialogView, "RootDialog");
        }
    }
}
