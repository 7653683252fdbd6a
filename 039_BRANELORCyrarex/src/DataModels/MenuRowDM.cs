using System.Collections.ObjectModel;
using System.Linq;

namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// One row of a keyword menu: its input fields in order.
    /// </summary>
    public class MenuRowDM : DataModelBase
    {
        public MenuRowDM(params string[] values)
        {
            Children = new ObservableCollection<MenuCellDM>(values.Select(v => new MenuCellDM(v)));
            foreach (var cell in Children)
                cell.SetParent(this);
        }

        public ObservableCollection<MenuCellDM> Children { get; private set; }
    }

    /// <summary>
    /// One input field of a menu row: the text as typed and its evaluated value. The menu rows of
    /// this part hold plain values (no parameters are known to them), so a value evaluates to
    /// itself.
    /// </summary>
    public class MenuCellDM : DataModelBase
    {
        public const string PropValue = "Value";
        public const string PropEvaluatedValue = "EvaluatedValue";

        private string _value;

        public MenuCellDM(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    SendPropertyChanging(PropValue);
                    _value = value;
                    IsDirty = true;
                    SendPropertyChanged(PropValue);
                    SendPropertyChanged(PropEvaluatedValue);
                }
            }
        }

        public string EvaluatedValue
        {
            get { return _value; }
        }
    }
}
