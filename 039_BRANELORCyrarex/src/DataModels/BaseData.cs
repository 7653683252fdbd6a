using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// A data model kept as XML: it saves itself to an element and loads from one, upgrading data
    /// of an older layout. Its properties go through SetPropertyValue, which marks it dirty.
    /// </summary>
    public abstract class BaseData : DataModelBase
    {
        public abstract void Load(XElement element);

        public abstract XElement Save();

        /// <summary>
        /// Brings data of an older version to the current layout; true when it changed anything.
        /// </summary>
        public virtual bool Upgrade(XElement element)
        {
            return false;
        }

        /// <summary>
        /// Sets the field when the value differs, with change notification, and marks the model
        /// dirty; with touch the model and those above it are also told their content changed.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, ref T field, T value, bool touch = true)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            SendPropertyChanging(propertyName);
            field = value;
            IsDirty = true;
            SendPropertyChanged(propertyName);
            if (touch)
                Touch();
        }

        /// <summary>
        /// Adds the value as a child element; nothing for a null value.
        /// </summary>
        protected static void AddToXMLElementAsElement<T>(XElement element, string name, T value)
        {
            if (value != null)
                element.Add(new XElement(name, value));
        }

        /// <summary>
        /// The value of the child element; null when there is no such element.
        /// </summary>
        protected static double? LoadXMLValueAsNullableDouble(XElement element, string name)
        {
            return (double?)element.Element(name);
        }
    }
}
