using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;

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
    public class MatrixMenuRowVM : ViewModelBase
    {
        /// <summary>
        /// Header text as typed, joined across the data rows of this row; a write-back splits it
        /// and stores each part into field 1 of each row.
        /// </summary>
        public static readonly DependencyProperty UnevaluatedNameProperty =
            DependencyProperty.Register("UnevaluatedName", typeof(string), typeof(MatrixMenuRowVM));

        /// <summary>
        /// Joined evaluated values of field 1; one-way, so it only changes when the data model
        /// re-evaluates.
        /// </summary>
        public static readonly DependencyProperty EvaluatedNameProperty =
            DependencyProperty.Register("EvaluatedName", typeof(string), typeof(MatrixMenuRowVM));

        public static DependencyProperty IsHeaderEditableProperty =
            DependencyProperty.Register("IsHeaderEditable", typeof(bool), typeof(MatrixMenuRowVM), new PropertyMetadata(false));

        MatrixMenuVM _parentMenu;
        List<MenuRowDM> _dmRows;
        UndoStack _undoStack;

        internal List<MenuRowDM> DataModelRows
        {
            get { return _dmRows; }
        }

        /// <summary>
        /// Falls back to 0 when the joined evaluated name is not one parseable number, so 0 can
        /// stand for either a real zero or a failed parse.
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

        public ObservableCollection<MatrixMenuCellVM> Cells { get; private set; }

        /// <summary>
        /// The new stack is pushed to every cell so that edits to the header and to the cells all
        /// land on one stack; the equality check stops a repeated assignment from walking the cells
        /// again.
        /// </summary>
        public UndoStack UndoStack
        {
            get { return _undoStack; }
            set
            {
                if (_undoStack != value)
                {
                    _undoStack = value;
                    // Cells is null when the row was built with a null list, and assigning a
                    // different stack then throws here.
                    foreach (var cell in Cells)
                    {
                        cell.UndoStack = value;
                    }
                }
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

        public MatrixMenuRowVM(MatrixMenuVM parentMenu, List<MenuRowDM> dmRows)
        {
            _parentMenu = parentMenu;
            _dmRows = dmRows;

            // A null list leaves Cells, the bindings and the commands all unset.
            if (DataModelRows != null)
            {
                MultiBinding unevaluatedNameBinding = new MultiBinding();
                unevaluatedNameBinding.Converter = new MatrixColumnRowNameConverter();
                unevaluatedNameBinding.Mode = BindingMode.TwoWay;
                foreach (var inputField in DataModelRows)
                {
                    // Row headers are taken from field 1 of each data row; field 0 belongs to the
                    // column header.
                    Binding b = new Binding("Children[" + 1 + "].Value");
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
                    Binding b = new Binding("Children[" + 1 + "].EvaluatedValue");
                    b.Source = inputField;
                    evaluatedNameBinding.Bindings.Add(b);
                }
                BindingOperations.SetBinding(this, EvaluatedNameProperty, evaluatedNameBinding); 

                // One cell per data row, built in the same order as the name bindings, so a cell's
                // index matches its part in the joined name.
                Cells = new ObservableCollection<MatrixMenuCellVM>(dmRows.Select(r => new MatrixMenuCellVM(_parentMenu, r)));

                SetCommands();
            }
        }
        
        private void SetCommands()
        {
            this.AddCommand(new RenameRowHeaderCommand(this));
            this.AddCommand(new InsertMatrixRowCommand(_parentMenu, this, MenuVM.InsertionDirection.Before));
            this.AddCommand(new InsertMatrixRowCommand(_parentMenu, this, MenuVM.InsertionDirection.After));
            this.AddCommand(new RemoveMatrixRowCommand(_parentMenu, this));
        }
    }
}
