/*
 * Stores the current component's single integer setting, with change notification, dirty tracking,
 * and XML save and load under the Value element.
 */
using System.Xml.Linq;
using BRANELOR.Cyrarex.Wind.Components;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class CurrentData : BaseComponentData
    {
        #region Properties
        public override ComponentTypes ComponentType { get { return ComponentTypes.Current; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Environmental; } }

        public override int Version { get { return 1; } }

        public int Value
        {
            get { return _value; }
            set
            {
                // Equal values are ignored, so no notifications fire and the component is not
                // marked dirty.
                if (value != _value)
                {
                    SendPropertyChanging(PropValue);
                    _value = value;
                    IsDirty = true;
                    SendPropertyChanged(PropValue);
                }
            }
        }
        #endregion

        #region Construction
        public CurrentData() : base(null)
        {
            Name = "New Current";
            Description = @"New Current Component";
        }
        #endregion

        #region Save and Load
        protected override void OnSave(XElement data)
        {
            // Written as <Value>n</Value> inside the element passed in.
            data.Add(
                new XElement(PropValue, Value)
            );
        }

        protected override void OnLoad(XElement data)
        {
            var subElm = data.Element(PropValue);
            if (subElm != null)
            {
                // Goes through the property setter, so a loaded number that differs from the
                // current one raises change events and sets IsDirty. Text that is not an integer
                // throws.
                Value = int.Parse(subElm.Value);
            }
        }
        #endregion

        #region Constants
        public const string PropValue = @"Value";
        #endregion

        #region Fields
        private int _value;
        #endregion
    }        
}
