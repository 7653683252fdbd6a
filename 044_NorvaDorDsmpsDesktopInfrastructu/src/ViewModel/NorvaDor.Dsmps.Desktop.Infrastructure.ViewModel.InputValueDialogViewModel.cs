/*
 * Bindable state for the input-value dialog: a prompt message, the value typed in, and the labels
 * for both buttons. Each setter stores the value and then raises PropertyChanged with the
 * property's name, so bound controls refresh. It does not compare with the old value, so every set
 * notifies.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
    
    public class InputValueDialogViewModel : BindableBase, IInputValueDialogViewModel {
        
        private string _message;
        
        private string _value;
        
        private string _confrimButtonText;
        
        private string _cancelButtonText;
        
        /// <summary>
        /// Default labels are set here; callers may override them after construction, and each
        /// change still notifies.
        /// </summary>
        public InputValueDialogViewModel() {
            this.ConfirmButtonText = "OK";
            this.CancelButtonText = "Cancel";
        }
        
        public string Message {
            get {
                return this._message;
            }
            set {
                this._message = value;
                this.RaisePropertyChanged("Message");
            }
        }
        
        /// <summary>
        /// Holds the user's entry as text; no parsing or validation takes place here.
        /// </summary>
        public string Value {
            get {
                return this._value;
            }
            set {
                this._value = value;
                this.RaisePropertyChanged("Value");
            }
        }
        
        /// <summary>
        /// The backing field keeps its own spelling; the name raised must stay "ConfirmButtonText"
        /// for bindings to update.
        /// </summary>
        public string ConfirmButtonText {
            get {
                return this._confrimButtonText;
            }
            set {
                this._confrimButtonText = value;
                this.RaisePropertyChanged("ConfirmButtonText");
            }
        }
        
        public string CancelButtonText {
            get {
                return this._cancelButtonText;
            }
            set {
                this._cancelButtonText = value;
                this.RaisePropertyChanged("CancelButtonText");
            }
        }
    }
}
