/*
 * Holds one simulation: a uniquely named list of load-case components (Wave, Wind, Current and
 * SolutionParameters, at most one of each through CanAddComponentType) read from and written to a
 * "Simulation" XML element. The string constructor, and the element constructor when it reads the
 * element successfully, both end with a SolutionParameters component present. RemoveComponent
 * refuses to remove that component. A simulation stays Unassigned until AssignParent attaches it
 * to a project manager, which makes it Consistent.
 */
using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Wind.Components;
using BRANELOR.Cyrarex.Wind.OutputView;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Project
{
    public class SimulationData : HierarchicalDataModel<WindProjectManager, BaseComponentData>
    {
        public const string XML_NODE_ROOT = "Simulation";
        public const string XML_PROP_NAME = "Name";

        #region Public Properties

        #region Propery Names

        public const string PropName = "Name";

        #endregion

        private string _name = null;
        public string Name
        {
            get { return _name; }
            set
            {
                // Names are compared against every simulation in the project ignoring case, so
                // "Run A" is rejected when "run a" exists. On a clash a message box is shown and
                // the old name is kept.
                if( value != _name )
                {
                    if( WindProjectManager.Instance.Simulations.FirstOrDefault( s => s.Name.Equals( value,
                        System.StringComparison.OrdinalIgnoreCase ) ) != null )
                    {
                        MessageBox.Show( Application.Current.MainWindow, string.Format( "A simulation with the name '{0}' already exists", value ) +
                          ". Please chose another name.\n\n", "Cyrarex Wind", MessageBoxButton.OK, MessageBoxImage.Hand );
                        return;
                    }

                    SendPropertyChanging( PropName );
                    _name = value;
                    // A simulation not yet attached to a parent is not marked dirty by a rename.
                    if( Parent != null )
                        IsDirty = true;
                    SendPropertyChanged( PropName );
                }
            }
        }

        #endregion

        #region Constructors

        public SimulationData( XElement element )
        {
            // An element with another root name or without a Name attribute leaves the object
            // empty: no components are loaded and State is not set.
            if( element.Name != XML_NODE_ROOT )
                return;
            XAttribute name = element.Attribute( XML_PROP_NAME );
            if( name == null )
                return;

            Name = name.Value;

            foreach( XElement componentElement in element.Elements( BaseComponentData.XML_ROOT_NODE ) )
            {
                // Elements the factory can't turn into a component are skipped. Loaded ones are
                // added directly rather than through AddComponent, so reading them doesn't mark
                // the simulation dirty.
                BaseComponentData newComponent = ComponentFactory.LoadComponentData( componentElement );

                if( newComponent == null )
                    continue;
                Children.Add( newComponent );
                newComponent.SetParent( this );
            }

            // An element without solution parameters gets a default set through AddComponent,
            // which marks the freshly loaded simulation dirty.
            if( CanAddComponentType( ComponentTypes.SolutionParameters ) )
                AddComponent( new SolutionParametersData() );
            State = ModelStates.Unassigned;
        }

        public SimulationData( string name = "New Simulation" )
        {
            Name = name;
            State = ModelStates.Unassigned;
            AddComponent( new SolutionParametersData() );
        }

        #endregion

        #region Methods

        public void AssignParent( WindProjectManager parent )
        {
            SetParent( parent );
            if( this.GetParent() == null )
            {
                State = ModelStates.Unassigned;
                return;
            }
            State = ModelStates.Consistent;
        }

        /// <summary>
        /// True only for the four simulation types and only when no child of that type exists yet,
        /// e.g. Wind is refused once a Wind component is present.
        /// </summary>
        internal bool CanAddComponentType( ComponentTypes _componentType )
        {
            return ( _componentType == ComponentTypes.Wave || _componentType == ComponentTypes.Wind || _componentType == ComponentTypes.Current ||
              _componentType == ComponentTypes.SolutionParameters ) &&
              Children.FirstOrDefault( c => c.ComponentType == _componentType ) == null;
        }

        public void AddComponent( BaseComponentData component )
        {
            if( component == null || Children.Contains( component ) )
                return;

            Children.Add( component );
            component.SetParent( this );
            IsDirty = true;
        }

        public void RemoveComponent( BaseComponentData component )
        {
            if( component == null || !Children.Contains( component ) )
                return;

            // SolutionParameters components can't be removed, so a request to remove one is
            // silently ignored.
            switch( component.ComponentType )
            {
            case ComponentTypes.SolutionParameters:
                return;
            }

            Children.Remove( component );
            component.SetParent( null );
            IsDirty = true;
        }

        public void DuplicateComponent( BaseComponentData component )
        {
        }

        /// <summary>
        /// Writes the Name attribute followed by each child's own Component element, in list order.
        /// </summary>
        public XElement Save()
        {
            XElement element = new XElement( XML_NODE_ROOT,
                new XAttribute( XML_PROP_NAME, Name ) );

            foreach( BaseComponentData component in Children )
                element.Add( component.Save() );

            return element;
        }

        #endregion
    }
}
