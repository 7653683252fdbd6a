/*
 * Holds one validated string value for a file entry and tracks whether it was assigned since the
 * last reset. AddValue stores a value only when Validate accepts it, and Reset clears both the
 * value and the flag.
 */
namespace BRANELOR.Cyrarex.FastInterface
{
    using System.Xml.Serialization;

    public abstract class SingleEntry : FastFileEntry
    {
        #region Fields

        private string _value;

        private bool _valueSet;

        #endregion

        #region Properties

        [XmlIgnore()]
        public string Value
        {
            get
            {
                return _value;
            }
            protected set
            {
                // Reassigning the current value leaves the flag alone, so setting null on a fresh
                // entry still counts as unset.
                if (value == _value) { return; }

                _value = value;
                _valueSet = true;
            }
        }
        protected bool ValueSet
        {
            get
            {
                return _valueSet;
            }
        }
        #endregion

        #region FastFileEntry
        public override bool AddValue(string val, string entryName = null)
        {
            if (!Validate(val, entryName)) { return false; }
            Value = val;
            return true;
        }

        internal override void Reset()
        {
            // Writes the fields directly because the setter never clears the flag.
            _value = null;
            _valueSet = false;
        }
        #endregion
    }
}
