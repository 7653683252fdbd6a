namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using Prism.Mvvm;
    
    /// <summary>
    /// Holds the question and the button labels for the confirmation dialog.
    /// </summary>
    public class ConfirmationDialogViewModel : BindableBase, IConfirmationDialogViewModel {
        
        private string _message;
        
        private string _confirmButtonText;
        
        private string _cancelButtonText;
        
        private bool _isCancelButtonVisible;
        
        public string Message {
            get {
                return this._message;
            }
            set {
                this.SetProperty(ref this._message, value);
            }
        }
        
        public string ConfirmButtonText {
            get {
                return this._confirmButtonText;
            }
            set {
                this.SetProperty(ref this._confirmButtonText, value);
            }
        }
        
        public string CancelButtonText {
            get {
                return this._cancelButtonText;
            }
            set {
                this.SetProperty(ref this._cancelButtonText, value);
            }
        }
        
        public bool IsCancelButtonVisible {
            get {
                return this._isCancelButtonVisible;
            }
            set {
                this.SetProperty(ref this._isCancelButtonVisible, value);
            }
        }
    }
}
