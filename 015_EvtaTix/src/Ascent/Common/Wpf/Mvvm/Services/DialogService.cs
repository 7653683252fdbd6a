namespace EvtaTix.Ascent.Common.Wpf.Mvvm.Services
{
    /// <summary>
    /// Shows message dialogs through the PopupService.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Shows the dialog modally and returns it, so its Result can be read. With beginInvoke the
        /// dialog is only queued and the Result is not yet known on return.
        /// </summary>
        public static DialogViewModel ShowDialog(DialogViewModel viewModel, bool beginInvoke)
        {
            PopupService.ShowModal(viewModel, null, beginInvoke);
            return viewModel;
        }
    }
}
