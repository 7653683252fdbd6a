namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using Prism.Mvvm;
    
    /// <summary>
    /// Holds the error heading and its details for the exception dialog.
    /// </summary>
    public class ExceptionDialogViewModel : BindableBase, IExceptionDialogViewModel {
        
        private string _exception;
        
        private string _exceptionAdditional;
        
        public string Exception {
            get {
                return this._exception;
            }
            set {
                this.SetProperty(ref this._exception, value);
            }
        }
        
        public string ExceptionAdditional {
            get {
                return this._exceptionAdditional;
            }
            set {
                this.SetProperty(ref this._exceptionAdditional, value);
            }
        }
    }
}
