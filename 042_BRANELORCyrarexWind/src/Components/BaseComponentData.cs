/*
 * Base for a component's data model that round-trips through one "Component" XML element carrying
 * name, type, category, description and version attributes. Load ignores elements whose Type or
 * Category don't match the subclass. It upgrades older versions through OnUpgrade, then hands the
 * element to the subclass's OnLoad. Save writes the shared attributes and lets OnSave add the rest
 * to the same element. GenerateReport and ValidateValue let subclasses build a list of validation
 * errors that point back at this component.
 */
using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Wind.OutputView;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public abstract class BaseComponentData : BaseData, IComponentData
    {
        #region Public Properties

        #region Property Names

        public const string PropName = "Name";
        public const string PropDescription = "Description";

        #endregion

        public const string XML_ROOT_NODE = "Component";
        public const string XML_PROP_NAME = "Name";
        public const string XML_PROP_TYPE = "Type";
        public const string XML_PROP_CATEGORY = "Category";
        public const string XML_PROP_DESCRIPTION = "Description";
        public const string XML_PROP_VERSION = "Version";

        /// <summary>
        /// Current data format version; it is written on Save and compared with the stored version
        /// on Load to decide whether Upgrade runs.
        /// </summary>
        public abstract int Version { get; }
        public abstract ComponentCategories ComponentCategory { get; }
        public abstract ComponentTypes ComponentType { get; }

        private string _name = null;
        public string Name
        {
            get { return _name; }
            set
            {
                this.SetPropertyValue( PropName, ref _name, value );
            }
        }

        private string _description = null;
        public string Description
        {
            get { return _description; }
            set
            {
                this.SetPropertyValue( PropDescription, ref _description, value );
            }
        }

        #endregion
        #region Contructors & Destructor

        public BaseComponentData( DataModelBase parent = null )
        {
            SetParent( parent );
        }

        #endregion

        #region Methods

        public override void Load( XElement element )
        {
            if( element == null )
                return;
            // Each mismatch check below returns silently, leaving Name, Description and subclass
            // data untouched, so an element for another component type or category is simply
            // ignored.
            if( element.Name != XML_ROOT_NODE )
                return;

            XAttribute property = element.Attribute( XML_PROP_TYPE );
            if( property == null )
                return;

            if( property.Value != EnumHelper.GetEnumEntryAsString( ComponentType ) )
                return;

            XAttribute categoryProperty = element.Attribute( XML_PROP_CATEGORY );
            if( categoryProperty == null )
                return;

            if( categoryProperty.Value != EnumHelper.GetEnumEntryAsString( ComponentCategory ) )
                return;

            XAttribute nameProperty = element.Attribute( XML_PROP_NAME );
            if( nameProperty != null )
                Name = nameProperty.Value;

            XAttribute descriptionProperty = element.Attribute( XML_PROP_DESCRIPTION );
            if( descriptionProperty != null )
                Description = descriptionProperty.Value;

            XAttribute versionProperty = element.Attribute( XML_PROP_VERSION );
            bool isDirty = false;
            // Upgrade runs only when the stored version is older than Version, e.g. stored 1 with
            // Version 2. Its result is held back and applied after OnLoad, which then reads the
            // upgraded element.
            if( Version > int.Parse( versionProperty.Value ) )
                isDirty = Upgrade( element );

            OnLoad( element );

            // Assigned last, so whatever the Name and Description setters or OnLoad left in
            // IsDirty is replaced: a freshly loaded component is dirty only when an upgrade
            // reported changes.
            IsDirty = isDirty;
        }

        public override XElement Save()
        {
            // Version is written as the current value, so a saved component is not upgraded again
            // on the next Load.
            XElement element = new XElement( XML_ROOT_NODE,
                new XAttribute( XML_PROP_NAME, Name ),
                new XAttribute( XML_PROP_TYPE, EnumHelper.GetEnumEntryAsString( ComponentType ) ),
                new XAttribute( XML_PROP_VERSION, Version ),
                new XAttribute( XML_PROP_CATEGORY, EnumHelper.GetEnumEntryAsString( ComponentCategory ) ),
                new XAttribute( XML_PROP_DESCRIPTION, Description ) );

            OnSave( element );

            return element;
        }

        public override bool Upgrade( XElement element )
        {
            return OnUpgrade( element );
        }

        /// <summary>
        /// The default keeps the data as it is and reports no change; subclasses override it to
        /// migrate older elements and return true when they altered them.
        /// </summary>
        protected virtual bool OnUpgrade( XElement data )
        {
            return false;
        }

        protected abstract void OnLoad( XElement data );
        protected abstract void OnSave( XElement data );

        #endregion

        #region Virtual Methods

        /// <summary>
        /// The default reports nothing; overrides can collect entries with ValidateValue.
        /// </summary>
        public virtual IEnumerable<IOutputEntry> GenerateReport()
        {
            return new List<IOutputEntry>();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds at most one Error entry. It gives "{descriptor} must be specified." when value is
        /// null and allowBlank is false, otherwise "{descriptor} value is not valid." when
        /// isInvalid returns true. For a non-nullable value type T the null branch never applies,
        /// so only the predicate is checked. Example: descriptor "Name", a null value and
        /// allowBlank false give "Name must be specified."
        /// </summary>
        internal void ValidateValue<T>( List<IOutputEntry> report, string descriptor, T value, 
            Func<T, bool> isInvalid = null, bool allowBlank = false )
        {
            if( value == null )
            {
                if( allowBlank )
                    return;

                report.Add( new OutputEntryVM( string.Format( "{0} must be specified.", descriptor ),
                    EntryImportance.Error, this ) );

                return;
            }
            if( isInvalid != null && isInvalid( value ) )
                report.Add( new OutputEntryVM( string.Format( "{0} value is not valid.", descriptor ),
                    EntryImportance.Error, this ) );
        }

        #endregion
    }
}
