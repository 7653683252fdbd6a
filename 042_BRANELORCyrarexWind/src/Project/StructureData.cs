/*
 * Holds the project's structure: the structural components (Aerofoil, Blade, Turbine, Tower,
 * Floater, Mooring, at most one of each through CanAddComponentType) stored in a "Structure" XML
 * element. Its Parent always reads as the WindProjectManager singleton. IsComplete reports which
 * required parts are still absent, and RunSimulation uses that list to refuse runs on an
 * incomplete structure.
 */
using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Wind.Components;
using BRANELOR.Cyrarex.Wind.OutputView;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Project
{
    public class StructureData : HierarchicalDataModel<WindProjectManager, BaseComponentData>
    {
        public const string XML_NODE_ROOT = "Structure";

        #region Constructors

        public StructureData()
        {
            State = ModelStates.Consistent;
            IsDirty = false;
        }

        #endregion

        #region Public Overrides

        public override WindProjectManager Parent
        {
            get { return WindProjectManager.Instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only for the six structural types and only while no child of that type exists; any
        /// other type, e.g. Wind, returns false.
        /// </summary>
        internal bool CanAddComponentType( ComponentTypes componentType )
        {
            switch( componentType )
            {
            case ComponentTypes.Aerofoil:
            case ComponentTypes.Blade:
            case ComponentTypes.Turbine:
            case ComponentTypes.Tower:
            case ComponentTypes.Floater:
            case ComponentTypes.Mooring:

                return Children.FirstOrDefault( c => c.ComponentType == componentType ) == null;
            }

            return false;
        }

        /// <summary>
        /// A part counts as missing when it could still be added, meaning no child of its type
        /// exists. Aerofoil is not checked, so it is not required. Names are listed in the fixed
        /// order Blade, Turbine, Tower, Floater, Mooring.
        /// </summary>
        public bool IsComplete( out List<string> missingBits )
        {
            missingBits = new List<string>();
            if( CanAddComponentType( ComponentTypes.Blade ) )
                missingBits.Add( "Blade" );
            if( CanAddComponentType( ComponentTypes.Turbine ) )
                missingBits.Add( "Turbine" );
            if( CanAddComponentType( ComponentTypes.Tower ) )
                missingBits.Add( "Tower" );
            if( CanAddComponentType( ComponentTypes.Floater ) )
                missingBits.Add( "Floater" );
            if( CanAddComponentType( ComponentTypes.Mooring ) )
                missingBits.Add( "Mooring" );

            return missingBits.Count == 0;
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

            Children.Remove( component );
            component.SetParent( null );
            IsDirty = true;
        }

        public void DuplicateComponent( BaseComponentData component )
        {
        }

        public void Load( XElement element )
        {
            // Components are appended to whatever Children already holds and are added directly,
            // not through AddComponent. IsDirty is cleared afterwards so a freshly loaded
            // structure starts clean.
            foreach( XElement component in element.Elements( BaseComponentData.XML_ROOT_NODE ) )
            {
                BaseComponentData newComponent = ComponentFactory.LoadComponentData( component );

                if( newComponent == null )
                    continue;
                Children.Add( newComponent );
                newComponent.SetParent( this );
            }

            IsDirty = false;
        }

        public XElement Save()
        {
            XElement element = new XElement( XML_NODE_ROOT );

            foreach( BaseComponentData component in Children )
                element.Add( component.Save() );

            return element;
        }

        #endregion
    }
}
