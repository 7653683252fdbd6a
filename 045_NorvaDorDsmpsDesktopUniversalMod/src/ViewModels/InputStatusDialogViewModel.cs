/*
 * Backs the dialog for one InputStatusUniversal bit. The base dialog view model holds Model, and
 * the constructor reads it to set the title and fills the brush options. ControlTypes offers the
 * StatusBitControlType names as strings.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.Utils;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using Microsoft.Practices.Unity;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    public class InputStatusDialogViewModel : BaseDialogViewModel<InputStatusUniversal>
    {
        /// <summary>
        /// Stays null until ControlTypes is first read, then caches the list.
        /// </summary>
        private List<string> _controlTypes;
        /// <summary>
        /// Builds the list from the enum names on first access, then returns that same instance
        /// each time.
        /// </summary>
        public List<string> ControlTypes =>
            _controlTypes ?? (_controlTypes = new List<string>(Enum.GetNames(typeof(StatusBitControlType))));
        public ICollection<SolidColorBrush> Brushes { get; set; }

        public InputStatusDialogViewModel(IUnityContainer unityContainer,
                                                IRegionManager regionManager,
                                                IUserSession userSession,
                                                IMessageService messageService)
            : base(unityContainer, regionManager, userSession, messageService)
        {
            // Reads Model after the base constructor runs: a blank or whitespace name gives "Add
            // bit", any other name gives "Edit bit".
            Title = $"{(string.IsNullOrWhiteSpace(Model.Name) ? "Add" : "Edit")} bit";
            Brushes = SolidColorBrushHelper.AllowedBrushes;
        }
    }
}
