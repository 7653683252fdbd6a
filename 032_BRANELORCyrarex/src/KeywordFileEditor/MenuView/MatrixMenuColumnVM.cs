using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;

using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// A model representing a section of matrix data provided by a matrix menu input field.  </summary>
    /// 
    /// <code>
    /// [KeywordInputData] 
    /// $Model-2.5D>Setup>Tabulation-of-results>RAO
    /// AMG>1]                              :frequencies : F 0.01, 0.5, 1.0 :
    /// HDG>1,1,0,90]                       :  a) Headings   b) Bang  c) Eang   d) Blocks :
    /// AMG>1]                              : 5
    /// HDG>1,0,2]                          :  2
    /// AMG>2]                              :sub-frequencies : F 0.175 to 0.3 SI 0.025 :
    /// HDG>0]                              :  1
    /// [KeywordInputData]  
    /// </code>
    ///
    /// <example>
    ///   * <b> Columns</b> consist of "AMG>1]", "HDG>1,1,0,90]" and "AMG>2]".
    ///   * <b>Rows</b> consist of ": frequencies : F 0.01, 0.5, 1.0 :", ": 5", ": sub-frequencies : F 0.175 to 0.3 SI 0.025 :". 
    ///   <para /> 
    ///   * <b>Headers</b> of a column and a row can be renamed. Renaming a column header will affect all child menu rows and vice versa.
    ///   <para /> 
    ///   * A matrix menu column <b>name</b> is a combination of the column names of all child menu rows - "AMG>1]&lt;split&gt;HDG>1,1,0,90]&lt;split&gt;AMG>2]"
    ///   * A matrix menu column <b>evaluated name</b> is a combination of the evaluated column names of all child menu rows - "0&lt;split&gt;1,1,0,90&lt;split&gt;0.3125"
    ///   <para /> 
    ///   * A <b>"AMG>1]"</b> column represents the global matrix data for the row at index 0 (row-0). For example the entries under the column "AMG>1]" are:
    ///       1. 0.01 - global cell at (row-0 x column-0)
    ///       2. 0.5  - global cell at (row-1 x column-0)
    ///       3. 1.0  - global cell at (row-2 x column-0)
    ///       4. ""   - global cell at (row-3 x column-0)
    ///       5. ""   - global cell at (row-4 x column-0)
    ///       6. ""   - global cell at (row-5 x column-0)
    ///   </example>
    public class MatrixMenuColumnVM : ViewModelBase
    {
        /// <summary>
        /// Header text as typed, joined across all underlying data rows by the converter; writing
        /// it back pushes the edit into field 0 of every one of those rows.
        /// </summary>
        public static readonly DependencyProperty UnevaluatedNameProperty =
            DependencyProperty.Register("UnevaluatedName", typeof(string), typeof(MatrixMenuColumnVM));

        /// <summary>
        /// Joined evaluated values of field 0; one-way only, since evaluated text is produced by
        /// the data model and is never written back from here.
        /// </summary>
        public static readonly DependencyProperty EvaluatedNameProperty =
            DependencyProperty.Register("EvaluatedName", typeof(string), typeof(MatrixMenuColumnVM));

        private static DependencyProperty IsHeaderEditableProperty =
            DependencyProperty.Register("IsHeaderEditable", typeof(bool), typeof(MatrixMenuColumnVM), new PropertyMetadata(false));

        MatrixMenuVM _parentMenu;
        List<MenuRowDM> _dmRows;

        /// <summary>
        /// Every data row of this column; the same list drives both name bindings, so the order of
        /// parts in a joined name follows this list.
        /// </summary>
        internal List<MenuRowDM> DataModelRows
        {
            get { return _dmRows; }
        }

        /// <summary>
        /// Yields 0 whenever the joined evaluated name does not parse as one number, as with a
        /// multi-part name, so a zero here does not mean the header value is zero.
        /// </summary>
        internal double EvaluatedNameValue
        {
            get
            {
                double result;
                return BRANELORDoubleParser.TryParse(EvaluatedName, out result)
                    ? result
                    : 0;
            }
        }

        public string UnevaluatedName
        {
            get { return (string)GetValue(UnevaluatedNameProperty); }
            set { SetValue(UnevaluatedNameProperty, value); }
        }

        public string EvaluatedName
        {
            get { return (string)GetValue(EvaluatedNameProperty); }
            set { SetValue(EvaluatedNameProperty, value); }
        }

        public bool IsHeaderEditable
        {
            get { return (bool)GetValue(IsHeaderEditableProperty); }
            set { SetValue(IsHeaderEditableProperty, value); }
        }

        /// <summary>
        /// With a null row list no bindings or commands are set up, which leaves the names unset
        /// and the column with no menu actions.
        /// </summary>
        public MatrixMenuColumnVM(MatrixMenuVM parentMenu, List<MenuRowDM> dmRows)
        {
            _parentMenu = parentMenu;
            _dmRows = dmRows;

            if (DataModelRows != null)
            {
                // One child binding is added per data row in list order, so the converter's split
                // on write-back has to return the same number of parts, in that same order.
                MultiBinding unevaluatedNameBinding = new MultiBinding();
                unevaluatedNameBinding.Converter = new MatrixColumnRowNameConverter();
                unevaluatedNameBinding.Mode = BindingMode.TwoWay;
                foreach (var inputField in DataModelRows)
                {
                    // A column header is always field 0 of each row, whereas a row header is field
                    // 1.
                    Binding b = new Binding("Children[" + 0 + "].Value");
                    b.Mode = BindingMode.TwoWay;
                    b.Source = inputField;
                    unevaluatedNameBinding.Bindings.Add(b);
                }
                BindingOperations.SetBinding(this, UnevaluatedNameProperty, unevaluatedNameBinding);

                MultiBinding evaluatedNameBinding = new MultiBinding();
                evaluatedNameBinding.Converter = new MatrixColumnRowNameConverter();
                evaluatedNameBinding.Mode = BindingMode.OneWay;
                foreach (var inputField in DataModelRows)
                {
                    Binding b = new Binding("Children[" + 0 + "].EvaluatedValue");
                    b.Source = inputField;
                    evaluatedNameBinding.Bindings.Add(b);
                }
                BindingOperations.SetBinding(this, EvaluatedNameProperty, evaluatedNameBinding);

                SetCommands();
            }
        }

        /// <summary>
        /// Order of registration is the order the commands are added: rename, then insert before,
        /// then insert after, then remove.
        /// </summary>
        private void SetCommands()
        {
            this.AddCommand(new RenameColumnHeaderCommand(this));
            this.AddCommand(new InsertMatrixColumnCommand(_parentMenu, this, MenuVM.InsertionDirection.Before));
            this.AddCommand(new InsertMatrixColumnCommand(_parentMenu, this, MenuVM.InsertionDirection.After));
            this.AddCommand(new RemoveMatrixColumnCommand(_parentMenu, this));
        }
    }
}
