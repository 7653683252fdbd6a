/*
 * Menu commands for a matrix menu's layout: resizing through the dimensions dialog, inserting and
 * removing rows and columns, and switching row or column headers into edit mode. Each command is
 * built with the menu and, where needed, the row or column it was invoked on, and it forwards to a
 * MatrixMenuVM method when executed. Enabling is unconditional except for removal, which defers to
 * the menu's CanDeleteColumns and CanDeleteRows. Each OnCanExecute marks the routed event handled,
 * so the query stops routing at this command.
 */
using System.Windows;

using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    //=============================================================================  
    //SupportingClasses  
    //=============================================================================  

    #region Supporting Classes  
    /// <summary>   
    /// A class to identify and change dimensions of the table and provide data access for name increments.  
    /// </summary>   
    public class ChangeMatrixDimensionsCommand : CommandModel
    {
        /// <summary>
        /// The menu whose current counts seed the dialog and which receives the resize.
        /// </summary>
        private MatrixMenuVM _menu;

        public ChangeMatrixDimensionsCommand(MatrixMenuVM menu)
        {
            _menu = menu;

            Name = "Change Dimensions...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/TableScale.png";
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The dialog starts from the menu's current counts. The increments are set after
            // construction, replacing the dialog's default of 1. Setting Owner ties the modal
            // dialog to the main window.
            ChangeMatrixDimensions changeLayoutDlg = new ChangeMatrixDimensions(_menu.RowCount, _menu.ColumnCount);
            changeLayoutDlg.ColumnIncrement = _menu.GetNewColumnNameIncrement();
            changeLayoutDlg.RowIncrement = _menu.GetNewRowNameIncrement();
            changeLayoutDlg.Owner = Application.Current.MainWindow;
            bool? result = changeLayoutDlg.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true resizes. Cancel,
            // Escape or closing the window therefore leave the menu unchanged. Column values are
            // passed before row values, matching the order of Resize's parameters.
            if (result == true)
            {
                _menu.Resize(changeLayoutDlg.ColumnCount,
                             changeLayoutDlg.ColumnIncrement,
                             changeLayoutDlg.RowCount,
                             changeLayoutDlg.RowIncrement);
            }
        }
    }

    public class InsertMatrixColumnCommand : CommandModel
    {
        private MatrixMenuVM _menu;
        private MatrixMenuColumnVM _column;
        /// <summary>
        /// Decides both the menu label and the side of _column where the new column goes.
        /// </summary>
        private MenuVM.InsertionDirection _direction;

        public InsertMatrixColumnCommand(MatrixMenuVM menu, MatrixMenuColumnVM column, MenuVM.InsertionDirection direction)
        {
            _menu = menu;
            _column = column;
            _direction = direction;

            // Only Before and After set a name and icon; any other direction leaves them unset.
            switch (_direction)
            {
                case MenuVM.InsertionDirection.Before:
                    Name = "Insert Column To The Left";
                    IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/InsertColumnLeft.png";
                    break;
                case MenuVM.InsertionDirection.After:
                    Name = "Insert Column To The Right";
                    IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/InsertColumnRight.png";
                    break;
            }
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The new column is placed relative to the column the menu was opened on.
            _menu.InsertColumn(_column, _direction);
        }
    }

    public class InsertMatrixRowCommand : CommandModel
    {
        private MatrixMenuVM _menu;
        private MatrixMenuRowVM _row;
        private MenuVM.InsertionDirection _direction;

        public InsertMatrixRowCommand(MatrixMenuVM menu, MatrixMenuRowVM row, MenuVM.InsertionDirection direction)
        {
            _menu = menu;
            _row = row;
            _direction = direction;

            // Same mapping as for columns: Before inserts above the current row and After inserts
            // below it.
            switch (_direction)
            {
                case MenuVM.InsertionDirection.Before:
                    Name = "Insert Row Above Current";
                    IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/InsertRowAbove.png";
                    break;
                case MenuVM.InsertionDirection.After:
                    Name = "Insert Row Below Current";
                    IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/InsertRowBelow.png";
                    break;
            }
        }
        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            _menu.InsertRow(_row, _direction);
        }
    }

    public class RemoveMatrixColumnCommand : CommandModel
    {
        private MatrixMenuVM _menu;
        private MatrixMenuColumnVM _column;

        public RemoveMatrixColumnCommand(MatrixMenuVM menu, MatrixMenuColumnVM column)
        {
            _menu = menu;
            _column = column;

            Name = "Remove Column";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/RemoveColumn.png";
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Removal is offered only while the menu reports that columns may be deleted.
            e.CanExecute = _menu.CanDeleteColumns;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            _menu.RemoveColumn(_column);
        }
    }

    public class RemoveMatrixRowCommand : CommandModel
    {
        private MatrixMenuVM _menu;
        private MatrixMenuRowVM _row;

        public RemoveMatrixRowCommand(MatrixMenuVM menu, MatrixMenuRowVM row)
        {
            _menu = menu;
            _row = row;

            Name = "Remove Row";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/RemoveRow.png";
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Removal is offered only while the menu reports that rows may be deleted.
            e.CanExecute = _menu.CanDeleteRows;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            _menu.RemoveRow(_row);
        }
    }

    public class RenameRowHeaderCommand : CommandModel
    {
        private MatrixMenuRowVM _row;

        public RenameRowHeaderCommand(MatrixMenuRowVM row)
        {
            _row = row;

            Name = "Rename Row";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Rename.png";
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Only switches the row header into edit mode; no name is changed here.
            _row.IsHeaderEditable = true;
        }
    }

    public class RenameColumnHeaderCommand : CommandModel
    {
        private MatrixMenuColumnVM _column;

        public RenameColumnHeaderCommand(MatrixMenuColumnVM column)
        {
            _column = column;

            Name = "Rename Column";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Rename.png";
        }

        protected override void OnCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Only switches the column header into edit mode; no name is changed here.
            _column.IsHeaderEditable = true;
        }
    }
    #endregion //Supporting Classes  
}
