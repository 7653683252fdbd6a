/*
 * Context-menu commands that a matrix cell attaches to itself for managing reference seastates and
 * blocks. Each command holds the cell it was created for and the owning MatrixMenuVM. OnCanExecute
 * checks the cell's state against the menu's current selection, and OnExecuted forwards to the
 * cell or the menu, which makes the actual change. The reference commands and block removal need
 * exactly one selected cell, while block creation needs several.
 */
using System.Linq;
using System.Windows;
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Input;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>   
    /// A command to remove reference cell status that is associated with a MatrixMenu's column menu item.  
    /// </summary>   
    public class RemoveReferenceCommand : CommandModel
    {
        /// <summary>
        /// The cell this command acts on; the parent menu supplies the selection used in the enable
        /// test.
        /// </summary>
        private MatrixMenuCellVM _cellVM;
        private MatrixMenuVM _parentMenuVM;

        public RemoveReferenceCommand(MatrixMenuCellVM cellVM, MatrixMenuVM parentMenuVM)
        {
            _cellVM = cellVM;
            _parentMenuVM = parentMenuVM;
            Name = "Clear Reference Seastate";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/UnReferenceCell.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when this cell is already marked as reference and is the only selected
            // cell.
            e.CanExecute = _cellVM != null && _cellVM.IsReference && _parentMenuVM.SelectedCells.Count == 1;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The cell forwards this to the menu, and only when the menu allows blocks or
            // references.
            _cellVM.RemoveReferenceMark();
        }
    }

    /// <summary>   
    /// A command to remove block status that is associated with a MatrixMenu's column menu item.  
    /// </summary>   
    public class RemoveBlockCommand : CommandModel
    {
        private MatrixMenuVM _menuVM;
        private MatrixMenuCellVM _cellVM;

        public RemoveBlockCommand(MatrixMenuCellVM cellVM, MatrixMenuVM menuVM)
        {
            _cellVM = cellVM;
            _menuVM = menuVM;
            Name = "Clear Current Block";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/UnSeaStateBlock.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a single selected cell that lies inside some block.
            e.CanExecute = _cellVM != null && _menuVM != null && _menuVM.SelectedCells.Count == 1 && _cellVM.IsPartOfBlock;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Block is the block key read from the cell's row data, so the menu clears the whole
            // block rather than just this cell.
            _menuVM.ClearBlock(_cellVM.Block);
        }
    }

    /// <summary>   
    /// A command to mark a cell as a reference cell, that is associated with a MatrixMenu's column menu item.  
    /// </summary>   
    public class MarkAsReferenceCommand : CommandModel
    {
        private MatrixMenuCellVM _cellVM;
        private MatrixMenuVM _parentMenuVM;

        public MarkAsReferenceCommand(MatrixMenuCellVM cellVM, MatrixMenuVM parentMenuVM)
        {
            _cellVM = cellVM;
            _parentMenuVM = parentMenuVM;
            Name = "Mark as Reference Seastate";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ReferenceCell.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A reference must be an unmarked, non-empty cell inside a block, and it must be the
            // only selection. For example, a cell with an empty value stays disabled even when it
            // sits inside a block.
            e.CanExecute = _cellVM != null && !_cellVM.IsReference && !_cellVM.IsEmpty && _parentMenuVM.SelectedCells.Count == 1 && _cellVM.IsPartOfBlock;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _cellVM.MarkAsReference();
        }
    }

    /// <summary>   
    /// A command to mark the selection as a block, that is associated with a MatrixMenu's column menu item.  
    /// </summary>   
    public class MarkSelectionAsBlockCommand : CommandModel
    {
        private MatrixMenuVM _menuVM;
        private MatrixMenuCellVM _cellVM;

        public MarkSelectionAsBlockCommand(MatrixMenuCellVM cellVM, MatrixMenuVM menuVM)
        {
            _cellVM = cellVM;
            _menuVM = menuVM;
            Name = "Mark Selection as a Block";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/SeaStateBlock.png";
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least two selected cells, this cell among them, and at least one of them
            // holding a value; a selection of two empty cells is rejected. The Contains check
            // keeps the command disabled when the menu is opened on a cell outside the selection.
            e.CanExecute = _cellVM != null && _menuVM != null && _menuVM.SelectedCells.Count > 1 && _menuVM.SelectedCells.Contains(_cellVM) && _menuVM.SelectedCells.FirstOrDefault(c => !c.IsEmpty) != null;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts on the menu's whole selection; the stored cell is used only to decide enabling.
            _menuVM.MarkSelectionAsBlock();
        }
    }
}
