/*
 * Validates a serial-port-to-client mapping while the user edits it. The view model listens to the
 * model's property changes, clears any earlier result, and asks the serial communication
 * controller whether the chosen pair is already mapped. Validation becomes true only when the
 * controller reports no existing mapping and both handlers are set. A duplicate pair sets
 * ValidationError instead.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Regions;
using System.ComponentModel;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
    public class SerialMappingViewModel : BaseViewModel
    {
        private readonly ISerialCommunicationController _serialCommunicationController;
        private IHandlerMapping _model;
        private string _validationError;
        private bool _validation;

        public ISerialCommunicationController SerialCommunicationController => _serialCommunicationController;
        public IHandlerMapping Model
        {
            get => _model;
            set
            {
                SetProperty(ref _model, value);
            }
        }
        public string ValidationError
        {
            get => _validationError;
            set
            {
                SetProperty(ref _validationError, value);
            }
        }
        public bool Validation
        {
            get => _validation;
            set
            {
                SetProperty(ref _validation, value);
            }
        }

        public SerialMappingViewModel(IHandlerMapping handlerMapping, ISerialCommunicationController serialCommunicationController, IRegionManager regionManager, IUserSession userSession, IMessageService messageService) : base(regionManager, userSession, messageService)
        {
            Model = handlerMapping;
            // The handler is attached after Model is assigned, so the initial state is not checked
            // until SerialHandler or ClientHandler changes.
            Model.PropertyChanged += Model_PropertyChanged;
            Validation = false;
            ValidationError = string.Empty;

            _serialCommunicationController = serialCommunicationController;
        }

        private void UpdateValuesToProperties()
        {

            if(_serialCommunicationController != null)
            {
               // A true result means the pair is already mapped. If either handler is null in that
               // case, Validation stays false and no message is set.
               if(_serialCommunicationController.CheckHandlerMapping(Model.SerialHandler, Model.ClientHandler))
                {
                    if(Model.SerialHandler != null && Model.ClientHandler != null)
                    {
                        ValidationError = $"Mapping serial port '{Model.SerialHandler.Name}' to client '{Model.ClientHandler.Name}' already exists";
                        Validation = false;
                        return;
                    }
                }
               else if(Model.SerialHandler != null && Model.ClientHandler != null)
               {
                    Validation = true;
               }
                
            }
            
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model change resets both values, so a stale error or a true flag does not
            // survive an edit. This holds even for properties that do not trigger revalidation.
            ValidationError = "";
            Validation = false;
            if (e.PropertyName == "SerialHandler" || e.PropertyName == "ClientHandler")
            {
                UpdateValuesToProperties();
            }           
        }
    }
}
